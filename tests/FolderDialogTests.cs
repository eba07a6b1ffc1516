/*
 * Starts the form with no argument so that it opens its folder dialog, which Viewer's timer
 * answers with OK and the given folder, or with Cancel when the folder is null.
 */
using System.Windows.Forms;
using Xunit;

namespace SimplePictureViewerApp.Tests
{
    public class FolderDialogTests
    {
        [Fact]
        public void ChosenFolderShowsItsFirstImage()
        {
            // Images.Folder writes Bitmap.Save output into notes.txt as well, yet only 1.png may
            // be shown.
            string folder = Images.Folder("1.png", "notes.txt");
            using (var viewer = Viewer.ChoosingInFolderDialog(folder))
            {
                Assert.Equal("1.png", viewer.Shown);
            }
        }

        [Fact]
        public void CancelClosesTheWindow()
        {
            using (var viewer = Viewer.ChoosingInFolderDialog(null))
            {
                Assert.False(viewer.Form.Visible);
            }
        }

        [Fact]
        public void FolderWithoutImagesShowsItsMessage()
        {
            string folder = Images.Folder("notes.txt");
            using (var viewer = Viewer.ChoosingInFolderDialog(folder))
            {
                Assert.Equal(new[] { "指定されたフォルダに画像が見つかりません。" }, viewer.Messages);
                Assert.True(viewer.Form.Visible);
            }
        }
    }
}
