using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using AppForm = SimplePictureViewerApp.SimplePictureViewerApp;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SimplePictureViewerApp.Tests
{
    /// <summary>
    /// The real form, created and shown as Program does, with message boxes answered and recorded
    /// so that no test hangs on one.
    /// </summary>
    internal sealed class Viewer : IDisposable
    {
        public readonly AppForm Form;
        public readonly List<string> Messages = new List<string>();
        private readonly Timer timer = new Timer { Interval = 50 };

        /// <summary>With no argument the folder dialog opens: it is answered with this folder, or
        /// cancelled when it is null.</summary>
        private readonly string? dialogFolder;

        public Viewer(params string[] args)
            : this(null, args)
        {
        }

        private Viewer(string? dialogFolder, string[] args)
        {
            this.dialogFolder = dialogFolder;
            timer.Tick += (s, e) => AnswerDialogs();
            timer.Start();
            Form = new AppForm(new[] { typeof(AppForm).Assembly.Location }.Concat(args).ToArray());
            Form.Show();
            Pump();
        }

        public static Viewer ChoosingInFolderDialog(string? folder) => new Viewer(folder, new string[0]);

        public PictureBox Picture => Form.Controls.OfType<PictureBox>().Single();

        private void AnswerDialogs()
        {
            // Mono's message box keeps its text in msgbox_text; a common dialog's form names its
            // dialog in owner.
            foreach (Form open in Application.OpenForms.Cast<Form>().ToList())
            {
                var text = open.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                if (text != null)
                {
                    Messages.Add((string)text.GetValue(open));
                    open.Close();
                }
                var owner = open.GetType().GetField("owner", BindingFlags.Instance | BindingFlags.NonPublic);
                if (owner?.GetValue(open) is FolderBrowserDialog dialog)
                {
                    string name = dialogFolder == null ? "cancelButton" : "okButton";
                    if (dialogFolder != null)
                    {
                        dialog.SelectedPath = dialogFolder;
                    }
                    ((Button)typeof(FolderBrowserDialog).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(dialog)).PerformClick();
                }
            }
        }

        public void Pump()
        {
            for (int i = 0; i < 5; i++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
        }

        /// <summary>Raises an event the way Windows Forms does, through the control's On method.</summary>
        public void Raise(Control control, string onMethod, EventArgs e)
        {
            control.GetType().GetMethod(onMethod, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, new[] { e.GetType() }, null)!
                .Invoke(control, new object[] { e });
            Pump();
        }

        public void Key(Keys keys) => Raise(Form, "OnKeyDown", new KeyEventArgs(keys));

        /// <summary>What the picture box's Paint draws.</summary>
        private Bitmap Render()
        {
            var bitmap = new Bitmap(Picture.Width, Picture.Height);
            Picture.DrawToBitmap(bitmap, new Rectangle(Point.Empty, Picture.Size));
            return bitmap;
        }

        public Color PixelAtCentre
        {
            get
            {
                using (Bitmap bitmap = Render())
                {
                    return bitmap.GetPixel(bitmap.Width / 2, bitmap.Height / 2);
                }
            }
        }

        /// <summary>The non-black part that Paint draws, read along the middle row and column.</summary>
        public Rectangle Drawn()
        {
            using (Bitmap bitmap = Render())
            {
                int w = bitmap.Width, h = bitmap.Height;
                var xs = Enumerable.Range(0, w).Where(x => bitmap.GetPixel(x, h / 2).ToArgb() != Color.Black.ToArgb()).ToList();
                var ys = Enumerable.Range(0, h).Where(y => bitmap.GetPixel(w / 2, y).ToArgb() != Color.Black.ToArgb()).ToList();
                return xs.Count == 0 ? Rectangle.Empty : Rectangle.FromLTRB(xs.First(), ys.First(), xs.Last() + 1, ys.Last() + 1);
            }
        }

        /// <summary>Where blue starts along the middle row: the boundary of a Halves image.</summary>
        public int Boundary()
        {
            using (Bitmap bitmap = Render())
            {
                return Enumerable.Range(0, bitmap.Width).First(x => bitmap.GetPixel(x, bitmap.Height / 2).B > 128);
            }
        }

        /// <summary>The image that the window title names.</summary>
        public string ShownPath => Form.Text.Substring(Form.Text.IndexOf(" - ") + 3);

        public string Shown => Path.GetFileName(ShownPath);

        public void Dispose()
        {
            timer.Dispose();
            Form.Dispose();
        }
    }

    internal static class Images
    {
        private static readonly string Root = Path.Combine(Path.GetTempPath(), "SimplePictureViewerApp.Tests");

        // Each run starts by removing the folders of the run before.
        static Images()
        {
            if (Directory.Exists(Root))
            {
                Directory.Delete(Root, true);
            }
        }

        /// <summary>A new folder holding the named images, each filled with one colour.</summary>
        public static string Folder(params string[] names)
        {
            string folder = Path.Combine(Root, "viewer test " + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            foreach (string name in names)
            {
                using (var bitmap = new Bitmap(40, 30))
                using (var g = Graphics.FromImage(bitmap))
                {
                    g.Clear(Color.Red);
                    bitmap.Save(Path.Combine(folder, name));
                }
            }
            return folder;
        }

        /// <summary>An image whose left half is red and right half blue.</summary>
        public static void Halves(string folder, string name, int width, int height)
        {
            using (var bitmap = new Bitmap(width, height))
            using (var g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.Blue);
                g.FillRectangle(Brushes.Red, 0, 0, width / 2, height);
                bitmap.Save(Path.Combine(folder, name));
            }
        }
    }
}
