using System.Drawing;
using System.Drawing.Imaging;

namespace LordeZo
{
    public class ImageAndBitmapHelper
    {
        /// <summary>
        /// The image scaled to width x height, as a new 32-bit bitmap.
        /// </summary>
        public static Bitmap ResizeImage(Bitmap srcBitmap, int width, int height)
        {
            Bitmap resized = new Bitmap(width, height, PixelFormat.Format32bppArgb);
            using (Graphics g = Graphics.FromImage(resized))
            {
                g.DrawImage(srcBitmap, 0, 0, width, height);
            }
            return resized;
        }

        /// <summary>
        /// The crop rectangle of srcImage scaled onto a new width x height image. Any part of the
        /// crop outside srcImage shows the background colour.
        /// </summary>
        public static Image GetCroppedImage(Image srcImage, Rectangle cropRect, int width, int height, Colour background)
        {
            Bitmap cropped = new Bitmap(width, height, PixelFormat.Format32bppArgb);
            using (Graphics g = Graphics.FromImage(cropped))
            {
                g.Clear(Colour.ColourToColor(background));

                Rectangle srcPart = Rectangle.Intersect(cropRect, new Rectangle(0, 0, srcImage.Width, srcImage.Height));
                if (srcPart.Width > 0 && srcPart.Height > 0 && cropRect.Width > 0 && cropRect.Height > 0)
                {
                    float scaleX = (float)width / cropRect.Width;
                    float scaleY = (float)height / cropRect.Height;
                    RectangleF destPart = new RectangleF((srcPart.X - cropRect.X) * scaleX, (srcPart.Y - cropRect.Y) * scaleY,
                                                         srcPart.Width * scaleX, srcPart.Height * scaleY);
                    g.DrawImage(srcImage, destPart, srcPart, GraphicsUnit.Pixel);
                }
            }
            return cropped;
        }
    }
}
