/*
 * Builds a list of the supported images in one folder, shows one at a time, and lets the user step
 * through them, zoom with keys or the wheel, and pan by dragging. A folder or file can come from
 * the second command-line argument, from a drag-and-drop, or from a folder dialog; each route ends
 * with a naturally sorted imageFiles list and a currentIndex, and DisplayImage decodes that entry
 * into currentImage. The view is held in two values, zoomScale (screen pixels per image pixel) and
 * viewCenter (the image point drawn at the middle of the picture box). Zoom, drag and resize
 * handlers change these, clamp the centre and invalidate, and the Paint handler draws only the
 * visible part of the image from them. ResetView has to run after any change of image or display
 * mode so that scale and centre match the new state.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ImageMagick;

namespace SimplePictureViewerApp
{
    public partial class SimplePictureViewerApp : Form
    {
        /// <summary>
        /// Stays null until a load succeeds. LoadImagesFromFolder replaces it only when a folder
        /// yields at least one image, so a failed load keeps the previous list; currentIndex always
        /// indexes into it.
        /// </summary>
        private List<string> imageFiles;
        private int currentIndex;

        /// <summary>
        /// Used two ways: IsSupportedImageFile compares the whole extension, while folder scans
        /// test the end of the name. Both ignore case.
        /// </summary>
        private readonly string[] targetExtensions = { ".webp", ".jpeg", ".jpg", ".png", ".bmp" };
        /// <summary>
        /// Filled in Load from the designer's Text; DisplayImage appends " - " and the current path
        /// to it.
        /// </summary>
        private string windowTitleBase = "";

        /// <summary>
        /// Element 0 is the program path; only element 1 is ever read.
        /// </summary>
        private string[] startupArgs;

        private ContextMenuStrip contextMenu;
        private ToolStripMenuItem menuOriginalSize;
        private ToolStripMenuItem menuSuperResolution;
        private ToolStripMenuItem menuOpenFolder;

        /// <summary>
        /// The mode changes only the base scale from GetBaseScale: fit-to-panel for
        /// SuperResolution, 1 for OriginalSize. Drawing is the same bicubic path in both.
        /// </summary>
        private enum DisplayMode
        {
            SuperResolution,
            OriginalSize,
        }
        private DisplayMode currentDisplayMode = DisplayMode.SuperResolution;
        /// <summary>
        /// Owned by the form: replaced only after a new image decodes, and the old one is disposed
        /// at that point.
        /// </summary>
        private Bitmap? currentImage = null;

        // 拡大縮小に関する定数
        private const float ZoomStep = 1.25f;
        /// <summary>
        /// ZoomBy widens these limits to include the base scale, so a fit scale outside 0.05 to 16
        /// can still be reached and left.
        /// </summary>
        private const float MinZoom = 0.05f;
        private const float MaxZoom = 16f;

        // 全体表示(フィット)の最終倍率
        private float zoomScale = 1f;
        // 画像が最初に全体表示された際の中心
        private PointF viewCenter = PointF.Empty;
        // ユーザーが倍率を変更したかどうか。しない限りウィンドウ/パネルのサイズ変更で追従する。
        private bool isZoomedByUser = false;

        // ドラッグによるパン操作用の状態
        private bool isDragging = false;
        /// <summary>
        /// Picture box client coordinates of the previous mouse position; it is updated on every
        /// move, so each move applies only its own delta.
        /// </summary>
        private Point lastDragPoint;

        /// <summary>
        /// Passes null, which Load treats as "no argument" and answers with the folder dialog.
        /// </summary>
        public SimplePictureViewerApp()
            : this(null!)
        {
        }

        public SimplePictureViewerApp(string[] args)
        {
            // Must run first, because pictureBoxPreview is created here and is subscribed to
            // below.
            InitializeComponent();

            using (var iconStream = typeof(SimplePictureViewerApp).Assembly
                .GetManifestResourceStream("SimplePictureViewerApp.AppIcon.ico"))
            {
                // If the resource is absent, the form keeps its default icon.
                if (iconStream != null)
                {
                    Icon = new Icon(iconStream);
                }
            }

            // Lets the form's KeyDown see arrow and Ctrl keys before the child control does.
            KeyPreview = true;
            KeyDown += SimplePictureViewerApp_KeyDown;
            Load += SimplePictureViewerApp_Load;
            Resize += SimplePictureViewerApp_Resize;

            // Subscribed on the form, so e.Location arrives in form coordinates; the handler
            // converts it to picture box coordinates.
            this.MouseWheel += SimplePictureViewerApp_MouseWheel;
            pictureBoxPreview.DragEnter += PictureBoxPreview_DragEnter;
            pictureBoxPreview.DragDrop += PictureBoxPreview_DragDrop;
            pictureBoxPreview.Paint += PictureBoxPreview_Paint;
            pictureBoxPreview.MouseDown += PictureBoxPreview_MouseDown;
            pictureBoxPreview.MouseMove += PictureBoxPreview_MouseMove;
            pictureBoxPreview.MouseUp += PictureBoxPreview_MouseUp;
            // Ends a drag when capture is lost without a left MouseUp reaching the box.
            pictureBoxPreview.MouseCaptureChanged += PictureBoxPreview_MouseCaptureChanged;

            contextMenu = new ContextMenuStrip();
            menuOriginalSize = new ToolStripMenuItem("原寸大表示する", null, MenuOriginalSize_Click);
            menuSuperResolution = new ToolStripMenuItem("比率固定で現在超解像度技術を使って拡大表示する。", null, MenuSuperResolution_Click);
            menuOpenFolder = new ToolStripMenuItem("現在選択している画像のフォルダを開く。", null, MenuOpenFolder_Click);
            contextMenu.Items.AddRange(new ToolStripItem[] { menuOriginalSize, menuSuperResolution, new ToolStripSeparator(), menuOpenFolder });
            pictureBoxPreview.ContextMenuStrip = contextMenu;

            // Acted on in the Load handler rather than here, so any dialogs and Close happen once
            // the form is loading.
            startupArgs = args;
        }

        private void SimplePictureViewerApp_Load(object? sender, EventArgs e)
        {
            windowTitleBase = this.Text;

            // A missing, empty or whitespace-only first argument falls through to the folder
            // dialog.
            if (startupArgs != null && startupArgs.Length > 1 && !string.IsNullOrWhiteSpace(startupArgs[1]))
            {
                string input = startupArgs[1];
                // Checked before the extension test, so a folder whose name ends in ".jpg" is
                // opened as a folder.
                if (Directory.Exists(input))
                {
                    LoadImagesFromFolder(input);
                    return;
                }
                else if (IsSupportedImageFile(input))
                {
                    // A bare file name has no folder part; its full path names the working folder.
                    input = Path.GetFullPath(input);
                    // Only the extension has been checked. A nonexistent "x.jpg" in an existing
                    // folder still loads that folder and selects its first image, because the name
                    // won't be found in the list.
                    string folder = Path.GetDirectoryName(input) ?? string.Empty;
                    LoadImagesFromFolder(folder, input);
                    return;
                }

                // Reached when the argument has no supported extension and is not a folder; the
                // app closes.
                MessageBox.Show("指定されたパスは画像ファイルまたはフォルダではありません。");
                Close();
                return;
            }

            // Cancelling the dialog closes the app. Unlike LoadImagesFromFolder, this route
            // assigns imageFiles even when the folder holds no images.
            using (var folderDialog = new FolderBrowserDialog())
            {
                folderDialog.Description = "画像フォルダを選択してください";
                if (folderDialog.ShowDialog() == DialogResult.OK)
                {
                    string selectedFolder = folderDialog.SelectedPath;
                    // An empty list here makes KeyDown and the menu handlers return early.
                    imageFiles = new List<string>();

                    foreach (var file in Directory.GetFiles(selectedFolder))
                    {
                        if (Array.Exists(targetExtensions, ext => file.EndsWith(ext, StringComparison.OrdinalIgnoreCase)))
                        {
                            imageFiles.Add(file);
                        }
                    }

                    // Natural order, so "img2" sorts before "img10".
                    imageFiles.Sort(new NaturalStringComparer());

                    if (imageFiles.Count > 0)
                    {
                        currentIndex = 0;
                        DisplayImage();
                    }
                    else
                    {
                        MessageBox.Show("指定されたフォルダに画像が見つかりません。");
                    }
                }
                else
                {
                    Close();
                }
            }
        }

        private void SimplePictureViewerApp_KeyDown(object? sender, KeyEventArgs e)
        {
            if (imageFiles == null || imageFiles.Count == 0)
            {
                return;
            }

            // Ctrl+プラス / Ctrl+NumPadプラス : 拡大
            if (e.Control && (e.KeyCode == Keys.Oemplus || e.KeyCode == Keys.Add))
            {
                // No anchor, so the zoom keeps viewCenter and scales about the panel centre.
                ZoomBy(ZoomStep);
                e.Handled = true;
                return;
            }

            // Ctrl+マイナス / Ctrl+NumPadマイナス : 縮小
            if (e.Control && (e.KeyCode == Keys.OemMinus || e.KeyCode == Keys.Subtract))
            {
                // Dividing by the step gives 0.8, so a zoom in followed by a zoom out returns to
                // the same scale unless a limit clamped one of them.
                ZoomBy(1f / ZoomStep);
                e.Handled = true;
                return;
            }

            // Ctrl+0 / Ctrl+NumPad0 : 全体表示(ウィンドウサイズにフィット)へ戻す
            if (e.Control && (e.KeyCode == Keys.D0 || e.KeyCode == Keys.NumPad0))
            {
                // Ctrl+0 also leaves OriginalSize mode and returns to the fit view.
                currentDisplayMode = DisplayMode.SuperResolution;
                ResetView();
                e.Handled = true;
                return;
            }

            if (e.KeyCode == Keys.Right)
            {
                // Wraps around: with 5 images, index 4 goes to 0.
                currentIndex = (currentIndex + 1) % imageFiles.Count;
                DisplayImage();
            }
            else if (e.KeyCode == Keys.Left)
            {
                // Adding Count keeps the dividend non-negative: index 0 of 5 becomes (0 - 1 + 5) %
                // 5 = 4.
                currentIndex = (currentIndex - 1 + imageFiles.Count) % imageFiles.Count;
                DisplayImage();
            }
        }

        private void SimplePictureViewerApp_Resize(object? sender, EventArgs e)
        {
            Size clientSize = pictureBoxPreview.ClientSize;
            if (currentImage == null || clientSize.Width <= 0 || clientSize.Height <= 0)
            {
                return;
            }

            // Once the user has zoomed, the scale is kept on resize and only the centre is
            // re-clamped for the new panel size.
            if (!isZoomedByUser)
            {
                zoomScale = GetBaseScale();
            }
            ClampViewCenter();
            UpdateCursor();
            pictureBoxPreview.Invalidate();
        }

        private void SimplePictureViewerApp_MouseWheel(object? sender, MouseEventArgs e)
        {
            if (currentImage == null || e.Delta == 0)
            {
                return;
            }

            // One notch (Delta 120, scroll delta 120) gives 1.25; Delta -240 gives 1.25^-2 = 0.64.
            // Wheels that send smaller deltas get fractional steps.
            float factor = MathF.Pow(ZoomStep, (float)e.Delta / SystemInformation.MouseWheelScrollDelta);
            Point clientPoint = pictureBoxPreview.PointToClient(this.PointToScreen(e.Location));
            // A wheel event outside the picture box zooms about the centre instead of the cursor.
            Point? anchor = pictureBoxPreview.ClientRectangle.Contains(clientPoint) ? clientPoint : null;
            ZoomBy(factor, anchor);
        }

        private void MenuOriginalSize_Click(object? sender, EventArgs e)
        {
            currentDisplayMode = DisplayMode.OriginalSize;
            ResetView();
        }

        private void MenuSuperResolution_Click(object? sender, EventArgs e)
        {
            currentDisplayMode = DisplayMode.SuperResolution;
            ResetView();
        }

        private void MenuOpenFolder_Click(object? sender, EventArgs e)
        {
            if (imageFiles == null || imageFiles.Count == 0)
            {
                return;
            }

            string file = imageFiles[currentIndex];
            if (File.Exists(file))
            {
                // Explorer's /select switch opens the folder with the file highlighted; the quotes
                // keep paths with spaces intact.
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo
                {
                    FileName = "explorer",
                    Arguments = "/select,\"" + file + "\"",
                    UseShellExecute = true,
                    Verb = "open"
                });
            }
        }

        private void PictureBoxPreview_DragEnter(object? sender, DragEventArgs e)
        {
            // Only the first dropped path is considered; any others are ignored.
            string[]? paths = e.Data?.GetData(DataFormats.FileDrop) as string[];
            if (paths != null && paths.Length > 0)
            {
                string path = paths[0];
                if (Directory.Exists(path) || IsSupportedImageFile(path))
                {
                    // Returning None instead keeps the DragDrop handler from firing for
                    // unsupported paths.
                    e.Effect = DragDropEffects.Copy;
                    return;
                }
            }

            e.Effect = DragDropEffects.None;
        }

        private void PictureBoxPreview_DragDrop(object? sender, DragEventArgs e)
        {
            string[]? paths = e.Data?.GetData(DataFormats.FileDrop) as string[];
            if (paths == null || paths.Length == 0)
            {
                return;
            }

            // Unlike the command-line route, this path is not passed through GetFullPath before
            // being matched.
            string input = paths[0];
            if (Directory.Exists(input))
            {
                LoadImagesFromFolder(input);
            }
            else if (IsSupportedImageFile(input))
            {
                string folder = Path.GetDirectoryName(input) ?? string.Empty;
                LoadImagesFromFolder(folder, input);
            }
        }

        /// <summary>
        /// Checks the extension only, not that the file exists; a name without an extension gives
        /// "" and is rejected.
        /// </summary>
        private bool IsSupportedImageFile(string file)
        {
            string ext = Path.GetExtension(file);
            return Array.Exists(targetExtensions, e => e.Equals(ext, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// GetFiles returns the folder argument joined with each name, so selectFile must be
        /// spelled the same way to match. A miss falls back to the first image, and an imageless
        /// folder leaves the current list and image untouched.
        /// </summary>
        private void LoadImagesFromFolder(string folder, string? selectFile = null)
        {
            List<string> files = new List<string>();
            foreach (var file in Directory.GetFiles(folder))
            {
                if (Array.Exists(targetExtensions, ext => file.EndsWith(ext, StringComparison.OrdinalIgnoreCase)))
                {
                    files.Add(file);
                }
            }

            files.Sort(new NaturalStringComparer());

            if (files.Count > 0)
            {
                imageFiles = files;
                if (selectFile != null)
                {
                    // Case-insensitive match on the full path string.
                    int index = files.FindIndex(f => string.Equals(f, selectFile, StringComparison.OrdinalIgnoreCase));
                    currentIndex = index >= 0 ? index : 0;
                }
                else
                {
                    currentIndex = 0;
                }

                DisplayImage();
            }
            else
            {
                MessageBox.Show("指定されたフォルダに画像が見つかりません。");
            }
        }

        private void DisplayImage()
        {
            if (imageFiles == null || imageFiles.Count == 0)
            {
                return;
            }

            try
            {
                Image? image = null;
                string file = imageFiles[currentIndex];
                // The title is set before decoding, so a file that fails to load still shows its
                // path in the title while the previous bitmap stays on screen.
                this.Text = windowTitleBase + " - " + file;
                // WebP always goes through ImageMagick; other formats try GDI+ first.
                if (Path.GetExtension(file).Equals(".webp", StringComparison.OrdinalIgnoreCase))
                {
                    using (var magickimg = new MagickImage(file))
                    {
                        image = magickimg.ToBitmap();
                    }
                }
                else
                {
                    try
                    {
                        // A GDI+ failure is swallowed here and the ImageMagick decoder is tried
                        // next; a failure there reaches the outer catch.
                        image = Image.FromFile(file);
                    }
                    catch
                    {
                        image = null;
                    }

                    if (image == null)
                    {
                        using (var magickimg = new MagickImage(file))
                        {
                            image = magickimg.ToBitmap();
                        }
                    }
                }

                if (image == null)
                {
                    throw new InvalidOperationException("画像ファイルを開けませんでした。");
                }

                // Converts to premultiplied 32-bit ARGB, the format Paint draws from, then
                // releases the decoded source.
                Bitmap newImage = ((Bitmap)image).Clone(new Rectangle(0, 0, image.Width, image.Height), PixelFormat.Format32bppPArgb);
                image.Dispose();

                // The old bitmap is disposed only after the new one exists, so any failure above
                // leaves the previous image displayed.
                currentImage?.Dispose();
                currentImage = newImage;

                // Every new image starts at the base scale, centred, with user zoom cleared.
                ResetView();
            }
            catch (Exception ex)
            {
                MessageBox.Show("画像の読み込みに失敗しました: " + ex.Message);
            }
        }

        /// <summary>
        /// Fit scale is the smaller ratio: a 1600×900 image in an 800×600 panel gives min(0.5,
        /// 0.667) = 0.5, and a 400×300 image gives 2, so the fit also enlarges. It falls back to 1
        /// in OriginalSize mode, with no image, or when the panel has no area.
        /// </summary>
        private float GetBaseScale()
        {
            Size clientSize = pictureBoxPreview.ClientSize;
            if (currentImage == null || currentDisplayMode == DisplayMode.OriginalSize || clientSize.Width <= 0 || clientSize.Height <= 0)
            {
                return 1f;
            }

            return MathF.Min((float)clientSize.Width / currentImage.Width,
                             (float)clientSize.Height / currentImage.Height);
        }

        /// <summary>
        /// Clearing isZoomedByUser makes later resizes track the base scale again.
        /// </summary>
        private void ResetView()
        {
            isZoomedByUser = false;
            isDragging = false;

            if (currentImage != null)
            {
                zoomScale = GetBaseScale();
                viewCenter = new PointF(currentImage.Width / 2f, currentImage.Height / 2f);
            }

            UpdateCursor();
            pictureBoxPreview.Invalidate();
        }

        private void ZoomBy(float factor, Point? anchor = null)
        {
            if (currentImage == null)
            {
                return;
            }

            float baseScale = GetBaseScale();
            // For a huge image whose fit scale is 0.02, the lower limit becomes 0.02 instead of
            // 0.05.
            float minScale = Math.Min(MinZoom, baseScale);
            float maxScale = Math.Max(MaxZoom, baseScale);

            float newScale = Math.Clamp(zoomScale * factor, minScale, maxScale);
            // At a limit nothing changes, and isZoomedByUser stays as it was, so a blocked zoom
            // doesn't stop the view following resizes.
            if (newScale == zoomScale)
            {
                return;
            }

            // Keeps the image point under the cursor fixed: that point is viewCenter + offset /
            // scale both before and after. Example: offset 100 and scale going 1 → 2 moves the
            // centre by 100 - 50 = +50 image pixels.
            if (anchor.HasValue)
            {
                Size clientSize = pictureBoxPreview.ClientSize;
                float offsetX = anchor.Value.X - clientSize.Width / 2f;
                float offsetY = anchor.Value.Y - clientSize.Height / 2f;

                viewCenter = new PointF(
                    viewCenter.X + offsetX / zoomScale - offsetX / newScale,
                    viewCenter.Y + offsetY / zoomScale - offsetY / newScale);
            }

            zoomScale = newScale;
            isZoomedByUser = true;
            // Zooming out can expose space beyond the image edge, so the centre is clamped after
            // every scale change.
            ClampViewCenter();
            UpdateCursor();
            pictureBoxPreview.Invalidate();
        }

        /// <summary>
        /// Pannable when the scaled image exceeds the panel on either axis by more than half a
        /// pixel; the margin keeps float rounding at the exact fit scale from enabling a drag.
        /// </summary>
        private bool CanPan()
        {
            if (currentImage == null)
            {
                return false;
            }

            Size clientSize = pictureBoxPreview.ClientSize;
            const float epsilon = 0.5f;

            return currentImage.Width * zoomScale > clientSize.Width + epsilon ||
                   currentImage.Height * zoomScale > clientSize.Height + epsilon;
        }

        private void ClampViewCenter()
        {
            if (currentImage == null)
            {
                return;
            }

            Size clientSize = pictureBoxPreview.ClientSize;
            viewCenter = new PointF(
                ClampAxis(viewCenter.X, currentImage.Width, clientSize.Width),
                ClampAxis(viewCenter.Y, currentImage.Height, clientSize.Height));
        }

        /// <summary>
        /// If the scaled image fits along this axis, it is centred; otherwise the centre is kept
        /// half a view away from each edge. Example: length 2000, view 800, scale 1 gives half 400
        /// and a range of 400 to 1600.
        /// </summary>
        private float ClampAxis(float center, int imageLength, int viewLength)
        {
            const float epsilon = 0.5f;
            if (imageLength * zoomScale <= viewLength + epsilon)
            {
                return imageLength / 2f;
            }

            float half = viewLength / 2f / zoomScale;
            return Math.Clamp(center, half, imageLength - half);
        }

        private void UpdateCursor()
        {
            if (isDragging)
            {
                pictureBoxPreview.Cursor = Cursors.SizeAll;
            }
            else
            {
                pictureBoxPreview.Cursor = CanPan() ? Cursors.Hand : Cursors.Default;
            }
        }

        private void PictureBoxPreview_MouseDown(object? sender, MouseEventArgs e)
        {
            // Only the left button starts a drag, and only when the image overflows the panel.
            if (e.Button != MouseButtons.Left || !CanPan())
            {
                return;
            }

            isDragging = true;
            lastDragPoint = e.Location;
            UpdateCursor();
        }

        private void PictureBoxPreview_MouseMove(object? sender, MouseEventArgs e)
        {
            if (!isDragging)
            {
                return;
            }

            // Moving the mouse right by d pixels moves the centre left by d / zoomScale image
            // pixels, so the image follows the cursor.
            viewCenter = new PointF(
                viewCenter.X - (e.X - lastDragPoint.X) / zoomScale,
                viewCenter.Y - (e.Y - lastDragPoint.Y) / zoomScale);
            lastDragPoint = e.Location;

            ClampViewCenter();
            pictureBoxPreview.Invalidate();
        }

        private void PictureBoxPreview_MouseUp(object? sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            isDragging = false;
            UpdateCursor();
        }

        private void PictureBoxPreview_MouseCaptureChanged(object? sender, EventArgs e)
        {
            if (!isDragging)
            {
                return;
            }

            isDragging = false;
            UpdateCursor();
        }

        /// <summary>
        /// offsetX is the screen position of image x = 0. The source rectangle is the visible image
        /// region, rounded outward to whole pixels and clipped to the image. Example: panel width
        /// 800, viewCenter.X 1000, scale 2 gives offsetX = 400 - 2000 = -1600, srcLeft 800,
        /// srcRight ceil(2400 / 2) = 1200, and destination x from 0 to 800.
        /// </summary>
        private void PictureBoxPreview_Paint(object? sender, PaintEventArgs e)
        {
            Size clientSize = pictureBoxPreview.ClientSize;
            if (currentImage == null || clientSize.Width <= 0 || clientSize.Height <= 0)
            {
                return;
            }

            // viewCenter が画像座標系で指している点が常にパネル中央に来るよう、
            // 表示オフセットを計算する（現在の倍率 zoomScale を使用）。
            float offsetX = clientSize.Width / 2f - viewCenter.X * zoomScale;
            float offsetY = clientSize.Height / 2f - viewCenter.Y * zoomScale;

            int srcLeft = Math.Max(0, (int)Math.Floor(-offsetX / zoomScale));
            int srcTop = Math.Max(0, (int)Math.Floor(-offsetY / zoomScale));
            int srcRight = Math.Min(currentImage.Width, (int)Math.Ceiling((clientSize.Width - offsetX) / zoomScale));
            int srcBottom = Math.Min(currentImage.Height, (int)Math.Ceiling((clientSize.Height - offsetY) / zoomScale));

            // Nothing of the image lies inside the panel.
            if (srcRight <= srcLeft || srcBottom <= srcTop)
            {
                return;
            }

            RectangleF srcRect = new RectangleF(srcLeft, srcTop, srcRight - srcLeft, srcBottom - srcTop);

            // Upper-left, upper-right and lower-left corners, the three points this DrawImage
            // overload maps the source rectangle onto.
            PointF[] destPoints =
            {
                new PointF(offsetX + srcLeft * zoomScale, offsetY + srcTop * zoomScale),
                new PointF(offsetX + srcRight * zoomScale, offsetY + srcTop * zoomScale),
                new PointF(offsetX + srcLeft * zoomScale, offsetY + srcBottom * zoomScale)
            };

            Graphics g = e.Graphics;
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.Half;

            using (ImageAttributes attrs = new ImageAttributes())
            {
                // ソース矩形がずれたときにエッジの色がにじまないよう
                // 画像の端を反転タイルで補って描きます。
                attrs.SetWrapMode(System.Drawing.Drawing2D.WrapMode.TileFlipXY);
                g.DrawImage(currentImage, destPoints, srcRect, GraphicsUnit.Pixel, attrs);
            }
        }
    }

    /// <summary>
    /// Orders names the way Windows Explorer does by using the shell's logical comparison, which
    /// compares runs of digits by numeric value. Only Windows provides shlwapi.dll.
    /// </summary>
    internal class NaturalStringComparer : IComparer<string>
    {
        [DllImport("shlwapi.dll", CharSet = CharSet.Unicode, ExactSpelling = true)]
        private static extern int StrCmpLogicalW(string x, string y);

        public int Compare(string? x, string? y)
        {
            if (x == null || y == null)
            {
                // With a null argument, CompareOrdinal sorts null before any string.
                return string.CompareOrdinal(x, y);
            }

            return StrCmpLogicalW(x, y);
        }
    }
}
