/*
 * Copies a native scanned-image struct into managed properties. The image bytes are copied out of
 * native memory into a new managed array. The width and height are copied directly, and the depth,
 * format, side and resolution codes are cast to their enums without range checks.
 */
using System.Runtime.InteropServices;
using ChameleonCSharpWrapper.Exceptions;

namespace ChameleonCSharpWrapper
{
    public class ImageFromScanner : BaseChameleonInputOutput<ImageFromScannerStruct>
    {
        public byte[] ImageBuffer {get; private set; }
        /// <summary>
        /// Derived from the array, so it reads zero when ImageBuffer is null.
        /// </summary>
        public uint BufferSize => (uint)(ImageBuffer?.Length??0);
        public uint ImageWidth {get; private set; }
        public uint ImageHeight {get; private set; }
        public ImageColorDepthType ImageDepth {get; private set; }
        public ImageFileFormat Format {get; private set; }
        public ScanSide Side {get; private set; }
        public ImageResolution Resolution {get; private set; }

        internal override void FillWithStructEquivalent(in ImageFromScannerStruct structEquivalent)
        {
            // A zero size leaves ImageBuffer null rather than an empty array, and the native
            // pointer is not read at all.
            if(structEquivalent.dwImageBufferSize != 0)
            {
                ImageBuffer = new byte[structEquivalent.dwImageBufferSize];
                // Copies dwImageBufferSize bytes from the native pointer into the managed array.
                // The array then holds its own copy, independent of the native buffer.
                Marshal.Copy(structEquivalent.bytImageBuffer, ImageBuffer, 0, ImageBuffer.Length);
            }
            else
            {
                ImageBuffer = null;
            }

            ImageWidth = structEquivalent.dwImageWidth;
            ImageHeight = structEquivalent.dwImageHeight;
            ImageDepth = (ImageColorDepthType)structEquivalent.imageDepth;
            Format = (ImageFileFormat)structEquivalent.imageFormat;
            Side = (ScanSide)structEquivalent.nScanSide;
            Resolution = (ImageResolution)structEquivalent.imageResolution;
        }
    }
}
