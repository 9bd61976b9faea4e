// Stand-in for MarkSpace, the image watermarking and regular-expression helper library the product pages
// used (outside code no package registry serves): the watermark is drawn for real with System.Drawing.
namespace MarkSpace
{
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Text.RegularExpressions;

    /// <summary>A watermark: an image file, or a text, that is drawn onto pictures</summary>
    public class WaterMark
    {
        private readonly float share;

        /// <summary>The watermark: the image file named by mark, or else the text mark, fitted into width x height;
        /// on a picture it takes at most share of the picture's width and height</summary>
        public WaterMark(string mark, float share, int width, int height)
        {
            this.share = share;
            WaterImage = new Bitmap(width, height, PixelFormat.Format32bppArgb);
            using (Graphics g = Graphics.FromImage(WaterImage))
            {
                if (File.Exists(mark))
                    using (Image image = Image.FromFile(mark))
                    {
                        float scale = Math.Min((float)width / image.Width, (float)height / image.Height);
                        g.DrawImage(image, 0, 0, image.Width * scale, image.Height * scale);
                    }
                else
                    using (Font font = new Font(FontFamily.GenericSansSerif, height / 2f, GraphicsUnit.Pixel))
                        g.DrawString(mark, font, Brushes.Red, 0, 0);
            }
        }

        /// <summary>The watermark's image</summary>
        public Image WaterImage { get; private set; }

        /// <summary>A copy of the picture with the watermark drawn at (x, y) with the given opacity (0 to 1)</summary>
        public Image Mark(Image picture, Image waterImage, int x, int y, float opacity)
        {
            Bitmap marked = new Bitmap(picture.Width, picture.Height, PixelFormat.Format32bppArgb);
            float scale = Math.Min(1f, Math.Min(share * picture.Width / waterImage.Width, share * picture.Height / waterImage.Height));
            ColorMatrix matrix = new ColorMatrix();
            matrix.Matrix33 = opacity;
            using (ImageAttributes attributes = new ImageAttributes())
            using (Graphics g = Graphics.FromImage(marked))
            {
                attributes.SetColorMatrix(matrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.DrawImage(picture, 0, 0, picture.Width, picture.Height);
                g.DrawImage(waterImage, new Rectangle(x, y, (int)(waterImage.Width * scale), (int)(waterImage.Height * scale)),
                    0, 0, waterImage.Width, waterImage.Height, GraphicsUnit.Pixel, attributes);
            }
            return marked;
        }
    }

    /// <summary>Regular-expression helpers</summary>
    public static class SimplexRegex
    {
        /// <summary>Whether the input matches the pattern</summary>
        public static bool IsMatch(string input, string pattern)
        {
            return Regex.IsMatch(input, pattern);
        }
    }
}
