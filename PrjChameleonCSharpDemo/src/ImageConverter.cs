using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ChameleonCSharpWrapper;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.IO;
using System.Windows.Forms;

namespace Prj_ChameleonCSharpDemo
{
    
    /// <summary>
    /// Turns scanner buffers into Bitmaps and fits image sizes to a view.
    /// </summary>
    public  static class ImageConverter
    {

        /// <summary>
        /// Swaps bytes 0 and 2 of each 3-byte pixel in place; it assumes the length is a multiple
        /// of 3.
        /// </summary>
        static void SwapRedAndBlue(byte[] bytes)
        {
            for (int i = 0; i < bytes.Length; i += 3)
            {
                (bytes[i], bytes[i + 2]) = (bytes[i + 2], bytes[i]);
            }
        }

        /// <summary>
        /// Copies each grey byte into three channels, e.g. 100 pixels become 300 bytes.
        /// </summary>
        private static byte[] AsRGBFrom8Bit(byte[] imageBytes)
        {
            var newBytes = new byte[imageBytes.Length * 3];
            int index = 0;
            for (int i = 0; i < imageBytes.Length; i++)
            {
                byte pixel = imageBytes[i];
                newBytes[index++] = pixel;
                newBytes[index++] = pixel;
                newBytes[index++] = pixel;
            }
            return newBytes;
        }

        /// <summary>
        /// The buffer must hold exactly width*height pixels with no row padding; it is copied row
        /// by row into the bitmap, whose rows are padded to its stride.
        /// </summary>
        public static Bitmap ToBitmapFromRAW(byte[] rawByte, RAWBitDepth rawBitDepth, int width, int height)
        {
            if (rawBitDepth != RAWBitDepth.GREYSCALE_8BIT && rawBitDepth != RAWBitDepth.RGB_24BIT)
            {
                throw new ArgumentException("Only GREYSCALE_8BIT and RGB_24BIT are supported");
            }
            if (rawBitDepth == RAWBitDepth.GREYSCALE_8BIT)
            {
                rawByte = AsRGBFrom8Bit(rawByte);
            }
            else
            {
                // Modifies the caller's buffer in place; the greyscale path works on a new array
                // instead.
                SwapRedAndBlue(rawByte); // RGB_24BIT is BGR actually
            }
            var bmp = new Bitmap(width, height, PixelFormat.Format24bppRgb);
            var bmpData = bmp.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, bmp.PixelFormat);
            // Each row is copied to its own stride, which is width*3 rounded up to a multiple of 4.
            for (int row = 0; row < height; row++)
                Marshal.Copy(rawByte, row * width * 3, bmpData.Scan0 + row * bmpData.Stride, width * 3);
            bmp.UnlockBits(bmpData);
            return bmp;
        }

        /// <summary>
        /// Decodes encoded bytes such as PNG, JPEG, BMP or TIFF through GDI+.
        /// </summary>
        public static Bitmap ToBitmapFromFormatBytes(byte[] rawByte)
        {
            // GDI+ may need its stream for the bitmap's lifetime, so the stream is left open; a
            // MemoryStream holds no native resource.
            var ms = new MemoryStream(rawByte);
            return new Bitmap(ms);
        }

        /// <summary>
        /// Returns null for unknown formats and for RAW depths that cannot be shown.
        /// </summary>
        public static Bitmap GetBitmapFromBytes(ImageFromScanner image, RAWBitDepth colorDepth)
        {
            List<ChameleonCSharpWrapper.ImageFileFormat> SupportedFileFormat = TypeConverter.StringToImageFileFormat.Values.ToList();
            if (SupportedFileFormat.Exists(x => x == image.Format) == false)
            {
                return null;
            }

            switch (image.Format)
            {
                case ImageFileFormat.IFF_RAW:
                    if (colorDepth != RAWBitDepth.GREYSCALE_8BIT && colorDepth != RAWBitDepth.RGB_24BIT)
                    {
                        MessageBox.Show("Only 8 bit per pixel and 24 bit per pixel images can be visualized", "Chameleon Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return null;
                    }
                    return ImageConverter.ToBitmapFromRAW(image.ImageBuffer, colorDepth, (int)image.ImageWidth, (int)image.ImageHeight);

                default:
                    return ImageConverter.ToBitmapFromFormatBytes(image.ImageBuffer);
            }
        }

        /// <summary>
        /// Shrinks one side of the view so the image keeps its aspect ratio, e.g. view 400x400 and
        /// image 800x400 give 400x200.
        /// </summary>
        public static Size checkImageShape(Size szView, Size szImage)
        {

            // SHAPE
            // --------
            // calc witdh and height shape factor
            // to decide how to shape screen area
            Size szRes = szView;
            // A zero view width or height makes these ratios infinite or NaN.
            double fSFw = (double)szImage.Width / szView.Width;
            double fSFh = (double)szImage.Height / szView.Height;

            // calculate the view potision
            if (fSFw < fSFh)
                // portrait format
                szRes.Width = (int)(szView.Width * (fSFw / fSFh));
            else
                // landscape format
                szRes.Height = (int)(szView.Height * (fSFh / fSFw));

            return szRes;
        }
    }
}
