/*
 * Checks images that System.Drawing cannot read by itself: a lossless WebP written with
 * Magick.NET, the same WebP bytes under a .png name, and a text file named .png. Each test opens
 * the real form on a new temp folder and judges the outcome from the title, the recorded message
 * boxes and the centre pixel that the picture box draws.
 */
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ImageMagick;
using Xunit;

namespace SimplePictureViewerApp.Tests
{
    /// <summary>WebP and the Magick.NET fallback; the test command preloads libmagickdeepbind.so.</summary>
    public class DecodingTests
    {
        private static void WriteWebP(string path)
        {
            // Solid blue, unlike the red that Images.Folder paints, so a blue centre proves this
            // file was the one drawn.
            using (var image = new MagickImage(MagickColors.Blue, 40, 30))
            {
                // Lossless, so that the colour read back is exact.
                image.Settings.SetDefine(MagickFormat.WebP, "lossless", true);
                image.Write(path, MagickFormat.WebP);
            }
        }

        [Fact]
        public void WebPIsShown()
        {
            string folder = Images.Folder();
            WriteWebP(Path.Combine(folder, "1.webp"));
            using (var viewer = new Viewer(folder))
            {
                Assert.Equal("1.webp", viewer.Shown);
                // Compared as ARGB values, because Color equality also weighs whether a colour is
                // a named one, which a pixel read back is not.
                Assert.Equal(Color.Blue.ToArgb(), viewer.PixelAtCentre.ToArgb());
            }
        }

        [Fact]
        public void FileThatGdiPlusCannotReadIsShownThroughMagick()
        {
            string folder = Images.Folder();
            // WebP content under a .png name: no message and a blue centre mean the file was
            // decoded rather than reported.
            WriteWebP(Path.Combine(folder, "webp data.png"));
            using (var viewer = new Viewer(folder))
            {
                Assert.Empty(viewer.Messages);
                Assert.Equal(Color.Blue.ToArgb(), viewer.PixelAtCentre.ToArgb());
            }
        }

        [Fact]
        public void UnreadableFileShowsMessageAndKeepsThePreviousPicture()
        {
            string folder = Images.Folder("1.png");
            File.WriteAllText(Path.Combine(folder, "2.png"), "not an image");
            using (var viewer = new Viewer(folder))
            {
                viewer.Key(Keys.Right);
                Assert.Equal("2.png", viewer.Shown);
                Assert.StartsWith("画像の読み込みに失敗しました: ", Assert.Single(viewer.Messages));
                // Red is 1.png's colour, so the failed load leaves the earlier picture on screen
                // while the title names 2.png.
                Assert.Equal(Color.Red.ToArgb(), viewer.PixelAtCentre.ToArgb());
            }
        }
    }
}
