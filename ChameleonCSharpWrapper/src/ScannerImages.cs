using System.Runtime.CompilerServices;

namespace ChameleonCSharpWrapper
{
    /// <summary>
    /// Object containing the two images produced by the scanner
    /// </summary>
    public class ScannerImages
    {
        #region Public members
        public ImageFromScanner SideA;
        public ImageFromScanner SideB;
        #endregion

        #region Constructor
        /// <summary>
        /// Either side may be null, for example when only one side was scanned. Nothing here checks
        /// for that.
        /// </summary>
        public ScannerImages(ImageFromScanner sideA, ImageFromScanner sideB)
        {
            SideA = sideA; 
            SideB = sideB;
        }
        #endregion
    }
}
