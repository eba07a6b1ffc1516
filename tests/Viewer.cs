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

        public Viewer(params string[] args)
        {
            timer.Tick += (s, e) => AnswerDialogs();
            timer.Start();
            Form = new AppForm(new[] { typeof(AppForm).Assembly.Location }.Concat(args).ToArray());
            Form.Show();
            Pump();
        }

        public PictureBox Picture => Form.Controls.OfType<PictureBox>().Single();

        private void AnswerDialogs()
        {
            foreach (Form open in Application.OpenForms.Cast<Form>().ToList())
            {
                var text = open.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                if (text != null)
                {
                    Messages.Add((string)text.GetValue(open));
                    open.Close();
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

        /// <summary>The colour that the picture box's Paint draws at a point of it.</summary>
        public Color PixelAt(Point point)
        {
            using (var bitmap = new Bitmap(Picture.Width, Picture.Height))
            {
                Picture.DrawToBitmap(bitmap, new Rectangle(Point.Empty, Picture.Size));
                return bitmap.GetPixel(point.X, point.Y);
            }
        }

        public Color PixelAtCentre => PixelAt(new Point(Picture.Width / 2, Picture.Height / 2));

        public string Shown => Path.GetFileName(Form.Text.Substring(Form.Text.IndexOf(" - ") + 3));

        public void Dispose()
        {
            timer.Dispose();
            Form.Dispose();
        }
    }

    internal static class Images
    {
        /// <summary>A new folder holding the named images, each filled with one colour.</summary>
        public static string Folder(params string[] names)
        {
            string folder = Path.Combine(Path.GetTempPath(), "viewer test " + Guid.NewGuid().ToString("N"));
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
    }
}
