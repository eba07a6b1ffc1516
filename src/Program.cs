using System;
using System.Windows.Forms;

namespace SimplePictureViewerApp
{
    internal static class Program
    {
        [STAThread]
        static void Main()
        {
            ApplicationConfiguration.Initialize();
            // The form takes element 0 to be the program path, so it gets the whole command line.
            Application.Run(new SimplePictureViewerApp(Environment.GetCommandLineArgs()));
        }
    }

    internal static class ApplicationConfiguration
    {
        public static void Initialize()
        {

            // 以下、WindowsフォームデザイナーのApplicationConfiguration.Initialize()で出てくるやつ。

            // To customize application configuration such as set high DPI settings or default font,
            // see https://aka.ms/applicationconfiguration.

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // SystemAware uses the DPI at startup. On monitors with another DPI, Windows stretches
            // the window as a bitmap.
            Application.SetHighDpiMode(HighDpiMode.SystemAware);
        }
    }
}
