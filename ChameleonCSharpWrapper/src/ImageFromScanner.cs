using ChameleonCSharpWrapper.NativeLibraryWrapper;
using System.Runtime.CompilerServices;

namespace ChameleonCSharpWrapper
{
    // ImageFromScannerStruct
    /// <summary>
    /// Image returned by the Scanner
    /// </summary>
    public class ImageFromScanner : BaseChameleonInputOutput<ImageFromScannerStruct>
    {
        #region Public members

        /// <summary>
        /// Raw buffer of the image
        /// </summary>
        public byte[] ImageBuffer { get; private set; }

        /// <summary>
        /// Size of the image buffer
        /// </summary>
        public uint BufferSize => ImageBuffer != null ? (uint)ImageBuffer.Length : 0;

        /// <summary>
        /// Width of the image, in pixels
        /// </summary>
        public uint ImageWidth { get; private set; }

        /// <summary>
        /// Height of the image, in pixels
        /// </summary>
        public uint ImageHeight { get; private set; }

        /// <summary>
        /// Depth of the image
        /// </summary>
        public ImageColorDepthType ImageDepth { get; private set; }

        /// <summary>
        /// Format of the image data
        /// </summary>
        public ImageFileFormat Format { get; private set; }

        /// <summary>
        /// Side of the image
        /// </summary>
        public ScanSide Side { get; private set; }

        /// <summary>
        /// Resolution type of the image
        /// </summary>
        public ImageResolution Resolution { get; private set; }
        #endregion

        #region Private methods
        /// <summary>
        /// The pixel bytes are copied into a managed array, so ImageBuffer stays valid after the
        /// native buffer is released.
        /// </summary>
        internal override void FillWithStructEquivalent(in ImageFromScannerStruct structEquivalent)
        {
            // A size of zero leaves ImageBuffer null, and BufferSize then reports 0. The native
            // pointer is never read in that case.
            if(structEquivalent.dwImageBufferSize != 0)
            {
                // The cast to int throws OverflowException only in a checked context. Otherwise
                // sizes above int.MaxValue wrap to a negative number and the allocation fails.
                ImageBuffer = new byte[(int)structEquivalent.dwImageBufferSize];
                System.Runtime.InteropServices.Marshal.Copy(structEquivalent.bytImageBuffer, ImageBuffer, 0, ImageBuffer.Length);
            }
            else
            {
                ImageBuffer = null;
            }
            ImageWidth = structEquivalent.dwImageWidth;
            ImageHeight = structEquivalent.dwImageHeight;
            // The format and metadata enums are cast without validation.
            ImageDepth = (ImageColorDepthType)structEquivalent.imageDepth;
            Format = (ImageFileFormat)structEquivalent.imageFormat;
            Side = (ScanSide)structEquivalent.nScanSide;
            Resolution = (ImageResolution)structEquivalent.imageResolution;
        }
        #endregion

    }
}
