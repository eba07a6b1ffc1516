/*
 * Drives the form through keys, context-menu clicks and events raised on the form and picture box,
 * then measures the rendered picture box: Drawn gives the non-black extent and Boundary the
 * red-to-blue split of a Halves image. Expected sizes are the image size times FitScale; the tests
 * expect each zoom step to multiply the scale by 1.25, a floor of 0.05, and a ceiling of 16 that
 * rises to the fit when the fit is larger.
 */
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace SimplePictureViewerApp.Tests
{
    /// <summary>Browsing, zoom, display modes, pan, resizing and drop, read off what the user sees.</summary>
    public class ViewTests
    {
        /// <summary>
        /// Ctrl with the main-keyboard plus and minus keys, each one zoom step in or out.
        /// </summary>
        private const Keys CtrlPlus = Keys.Control | Keys.Oemplus;
        private const Keys CtrlMinus = Keys.Control | Keys.OemMinus;

        // Edges are drawn with interpolation, so a pixel either way is allowed.
        private static void AssertNear(double expected, int actual) => Assert.InRange(actual, expected - 2, expected + 2);

        /// <summary>
        /// A folder holding only a Halves image, so the red-blue split marks the image's horizontal
        /// centre.
        /// </summary>
        private static Viewer ViewerOfHalves(int width, int height)
        {
            string folder = Images.Folder();
            Images.Halves(folder, "1.png", width, height);
            return new Viewer(folder);
        }

        /// <summary>
        /// The scale at which the image just fits the picture box, read at call time: for a 400x300
        /// box and a 100x100 image, min(4, 3) = 3, so the image is drawn 300 wide.
        /// </summary>
        private static float FitScale(Viewer viewer, int width, int height)
        {
            Size box = viewer.Picture.ClientSize;
            return System.Math.Min((float)box.Width / width, (float)box.Height / height);
        }

        [Fact]
        public void ArrowsWrapAtBothEnds()
        {
            // Left from the first image wraps to the last, and Right from the last back to the
            // first.
            using (var viewer = new Viewer(Images.Folder("1.png", "2.png", "3.png")))
            {
                viewer.Key(Keys.Left);
                Assert.Equal("3.png", viewer.Shown);
                viewer.Key(Keys.Right);
                Assert.Equal("1.png", viewer.Shown);
            }
        }

        [Fact]
        public void KeysAndContextMenuSwitchZoomOriginalSizeAndFit()
        {
            using (var viewer = ViewerOfHalves(100, 100))
            {
                float fit = FitScale(viewer, 100, 100);
                AssertNear(100 * fit, viewer.Drawn().Width);
                viewer.Key(CtrlPlus);
                AssertNear(125 * fit, viewer.Drawn().Width);
                viewer.Key(CtrlMinus);
                AssertNear(100 * fit, viewer.Drawn().Width);

                // Ctrl+0 leaves original size for fit, as the menu's second item does.
                ToolStripItemCollection menu = viewer.Picture.ContextMenuStrip.Items;
                menu[0].PerformClick();
                // Original size draws at scale 1, so the size is compared exactly.
                Assert.Equal(new Size(100, 100), viewer.Drawn().Size);
                viewer.Key(Keys.Control | Keys.D0);
                AssertNear(100 * fit, viewer.Drawn().Width);
                menu[0].PerformClick();
                // The first item leaves fit for original size again, so what is measured is the
                // second item's return to fit.
                menu[1].PerformClick();
                AssertNear(100 * fit, viewer.Drawn().Width);
            }
        }

        [Fact]
        public void WheelKeepsThePointUnderTheCursor()
        {
            using (var viewer = ViewerOfHalves(100, 100))
            {
                // Zoomed past the view, so that the centre is not held on an axis that fits.
                viewer.Key(CtrlPlus);
                // Two steps give 1.5625 times the fit; the split of the centred image still sits
                // at the box centre.
                viewer.Key(CtrlPlus);
                Size box = viewer.Picture.ClientSize;
                AssertNear(box.Width / 2, viewer.Boundary());

                int cursorX = box.Width / 2 + 100;
                viewer.Raise(viewer.Form, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, cursorX, box.Height / 2, 120));
                // One wheel notch of 120 zooms a step about the cursor: the split, 100 pixels left
                // of it, ends 125 left. With an 800-wide box the split moves from 400 to 500 - 125
                // = 375.
                AssertNear(cursorX - 100 * 1.25, viewer.Boundary());
            }
        }

        [Fact]
        public void ZoomStopsAtItsLimitsWhichWidenToTheFit()
        {
            string folder = Images.Folder();
            Images.Halves(folder, "1.png", 1000, 1000);
            Images.Halves(folder, "2.png", 40, 30);
            using (var viewer = new Viewer(folder))
            {
                // Thirty steps down would reach 1.25 to the power -30, about 0.0012, far below the
                // floor, so the scale stops at 0.05 and 1000 pixels become 50.
                for (int i = 0; i < 30; i++)
                {
                    viewer.Key(CtrlMinus);
                }
                AssertNear(1000 * 0.05, viewer.Drawn().Width);

                // 40x30 fits at more than 16: Ctrl+Plus stays there and leaves the fit to follow
                // the window.
                viewer.Key(Keys.Right);
                viewer.Key(CtrlPlus);
                Size box = viewer.Picture.ClientSize;
                // With an 800x600 box, 40x30 fits at 20; once the width is halved, FitScale read
                // after Pump gives min(10, 20) = 10, so 300 pixels high.
                viewer.Form.ClientSize = new Size(box.Width / 2, box.Height);
                viewer.Pump();
                AssertNear(30 * FitScale(viewer, 40, 30), viewer.Drawn().Height);
            }
        }

        [Fact]
        public void DragPansUpToTheEdgeOnlyWhenTheImageExceedsTheView()
        {
            using (var viewer = ViewerOfHalves(1000, 1000))
            {
                PictureBox picture = viewer.Picture;
                Size box = picture.ClientSize;
                int x = box.Width / 2, y = box.Height / 2;

                // At fit no drag starts.
                viewer.Raise(picture, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
                Assert.Equal(Cursors.Default, picture.Cursor);
                viewer.Raise(picture, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, x - 50, y, 0));
                // Moving 50 pixels left leaves the split at the centre, so nothing panned.
                AssertNear(x, viewer.Boundary());
                viewer.Raise(picture, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, x - 50, y, 0));

                // Original size makes the 1000-pixel image exceed the view, so the hand cursor
                // offers a drag, which shows SizeAll while it lasts.
                picture.ContextMenuStrip.Items[0].PerformClick();
                Assert.Equal(Cursors.Hand, picture.Cursor);
                viewer.Raise(picture, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
                Assert.Equal(Cursors.SizeAll, picture.Cursor);
                viewer.Raise(picture, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, x - 50, y, 0));
                AssertNear(x - 50, viewer.Boundary());

                // Far to the right the view stops at the image's left edge.
                viewer.Raise(picture, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, x + 5000, y, 0));
                // With the left edge at 0, the split lies at 500, half of 1000 at scale 1.
                Assert.Equal(0, viewer.Drawn().Left);
                AssertNear(500, viewer.Boundary());
                viewer.Raise(picture, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, x + 5000, y, 0));
                Assert.Equal(Cursors.Hand, picture.Cursor);
            }
        }

        [Fact]
        public void FitFollowsTheWindowUntilTheUserZooms()
        {
            using (var viewer = ViewerOfHalves(100, 100))
            {
                Size box = viewer.Picture.ClientSize;
                viewer.Form.ClientSize = new Size(box.Width / 2, box.Height / 2);
                viewer.Pump();
                // FitScale read after the resize gives the fit of the halved box.
                float fit = FitScale(viewer, 100, 100);
                AssertNear(100 * fit, viewer.Drawn().Width);

                viewer.Key(CtrlPlus);
                // Ctrl+Plus fixed the scale at 1.25 times that smaller fit, so growing the window
                // back leaves it there.
                viewer.Form.ClientSize = box;
                viewer.Pump();
                AssertNear(125 * fit, viewer.Drawn().Width);
            }
        }

        [Fact]
        public void DroppedFolderOrImageIsLoadedAndAnythingElseRefused()
        {
            string other = Images.Folder("a.png", "b.png", "notes.txt");
            string dropped = Images.Folder("1.png", "2.png");
            using (var viewer = new Viewer(other))
            {
                // A file drop of one path that allows Copy, its effect None until OnDragEnter sets
                // it.
                DragEventArgs Drag(string path) =>
                    new DragEventArgs(new DataObject(DataFormats.FileDrop, new[] { path }), 0, 10, 10, DragDropEffects.Copy, DragDropEffects.None);

                var refused = Drag(Path.Combine(other, "notes.txt"));
                viewer.Raise(viewer.Picture, "OnDragEnter", refused);
                Assert.Equal(DragDropEffects.None, refused.Effect);

                foreach (string path in new[] { dropped, Path.Combine(dropped, "2.png") })
                {
                    var drop = Drag(path);
                    viewer.Raise(viewer.Picture, "OnDragEnter", drop);
                    Assert.Equal(DragDropEffects.Copy, drop.Effect);
                    viewer.Raise(viewer.Picture, "OnDragDrop", drop);
                    // A folder opens at its first image and an image file at itself; the full path
                    // shows the view left the other folder.
                    Assert.Equal(Path.Combine(dropped, path == dropped ? "1.png" : "2.png"), viewer.ShownPath);
                }
            }
        }
    }
}
