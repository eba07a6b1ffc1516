// Stand-in for .NET's Windows Forms high DPI API, which Mono's Windows Forms lacks and no package
// serves. X11 has no DPI mode to set, so the call does nothing.
namespace System.Windows.Forms
{
    public enum HighDpiMode
    {
        SystemAware,
    }

    public static class ApplicationHighDpiExtensions
    {
        extension(Application)
        {
            public static bool SetHighDpiMode(HighDpiMode highDpiMode)
            {
                return false;
            }
        }
    }
}
