// Stand-in for ToBitmap from Magick.NET.SystemDrawing, which no registry here serves: the decoded
// image is written into memory as PNG, which keeps alpha, and read back by System.Drawing.
using System.Drawing;
using System.IO;

namespace ImageMagick
{
    public static class MagickImageExtensions
    {
        public static Bitmap ToBitmap(this MagickImage image)
        {
            using (var stream = new MemoryStream())
            {
                image.Write(stream, MagickFormat.Png);
                stream.Position = 0;
                // A Bitmap read from a stream needs the stream for its life, so it is copied.
                using (var decoded = new Bitmap(stream))
                {
                    return new Bitmap(decoded);
                }
            }
        }
    }
}
