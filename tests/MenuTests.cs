/*
 * Checks that the context menu's fourth item starts a program named explorer with one /select,
 * argument naming the shown image, by putting a shell script of that name first on PATH.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace SimplePictureViewerApp.Tests
{
    public class MenuTests
    {
        [Fact]
        public void OpenFolderStartsExplorerSelectingTheCurrentImage()
        {
            // The test's own explorer on PATH records its arguments.
            string bin = Images.Folder();
            string explorer = Path.Combine(bin, "explorer");
            string record = Path.Combine(bin, "args");
            File.WriteAllText(explorer, "#!/bin/sh\nprintf '%s\\n' \"$@\" > \"$(dirname \"$0\")/args\"\n");
            // The folder name holds a space, hence the quotes; waiting makes the script executable
            // before the click.
            System.Diagnostics.Process.Start("chmod", "+x \"" + explorer + "\"").WaitForExit();
            string path = Environment.GetEnvironmentVariable("PATH");
            // Colon-separated as on Unix; prepending makes this script win over any other explorer
            // on PATH.
            Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
            try
            {
                string folder = Images.Folder("1.png", "2.png");
                using (var viewer = new Viewer(folder))
                {
                    viewer.Key(Keys.Right);
                    viewer.Picture.ContextMenuStrip.Items[3].PerformClick();
                    // The process runs on its own, so the file is polled up to 100 times 50 ms,
                    // five seconds.
                    for (int i = 0; i < 100 && !File.Exists(record); i++)
                    {
                        Thread.Sleep(50);
                    }
                    // The file is there before printf has written to it.
                    Thread.Sleep(100);
                    // printf writes each argument on its own line, so a single line means exactly
                    // one argument.
                    Assert.Equal(new[] { "/select," + Path.Combine(folder, "2.png") }, File.ReadAllLines(record));
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
            }
        }
    }
}
