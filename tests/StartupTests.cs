/*
 * Covers the command-line argument: a folder lists its images in natural order, an image path
 * shows that image whether absolute or relative to the working folder, and any other path shows a
 * message and hides the window.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace SimplePictureViewerApp.Tests
{
    public class StartupTests
    {
        [Fact]
        public void FolderArgumentShowsItsImagesInNaturalOrder()
        {
            // Ordinal order would give 1.png, 10.bmp, 2.jpg; expecting 10.bmp last means digit
            // runs compare as numbers, across three extensions.
            string folder = Images.Folder("10.bmp", "2.jpg", "1.png", "notes.txt");
            using (var viewer = new Viewer(folder))
            {
                Assert.Equal("1.png", viewer.Shown);
                viewer.Key(Keys.Right);
                Assert.Equal("2.jpg", viewer.Shown);
                viewer.Key(Keys.Right);
                Assert.Equal("10.bmp", viewer.Shown);
            }
        }

        [Fact]
        public void ImageArgumentShowsThatImage()
        {
            string folder = Images.Folder("1.png", "2.png", "3.png");
            using (var viewer = new Viewer(Path.Combine(folder, "2.png")))
            {
                Assert.Equal("2.png", viewer.Shown);
                Assert.Empty(viewer.Messages);
            }

            // A bare file name is looked for in the working folder.
            string workingFolder = Environment.CurrentDirectory;
            // The working folder is process-wide; the assembly's CollectionBehavior turns off
            // parallel tests, so no other test runs while it is changed.
            Environment.CurrentDirectory = folder;
            try
            {
                using (var viewer = new Viewer("2.png"))
                {
                    Assert.Equal("2.png", viewer.Shown);
                    Assert.Empty(viewer.Messages);
                }
            }
            finally
            {
                Environment.CurrentDirectory = workingFolder;
            }
        }

        [Fact]
        public void OtherPathShowsItsMessageAndClosesTheWindow()
        {
            // notes.txt holds bitmap data written by Images.Folder, yet it must still be turned
            // away.
            string folder = Images.Folder("notes.txt");
            using (var viewer = new Viewer(Path.Combine(folder, "notes.txt")))
            {
                Assert.Equal(new[] { "指定されたパスは画像ファイルまたはフォルダではありません。" }, viewer.Messages);
                Assert.False(viewer.Form.Visible);
            }
        }
    }
}
