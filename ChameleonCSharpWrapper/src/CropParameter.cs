/*
 * Carries a crop threshold and a crop precision between managed code and the native
 * CropParametersStruct. Callers set both through a constructor, ToStructEquivalent packs them for
 * the native side, and FillWithStructEquivalent reads them back.
 */
using ChameleonCSharpWrapper.NativeLibraryWrapper;
using System.Runtime.CompilerServices;

namespace ChameleonCSharpWrapper
{
    // CropParametersStruct
    public class CropParameter : BaseChameleonInputOutput<CropParametersStruct>
    {
        #region Public members

        public byte	CropThreshold { get; private set; }
        public eCropPrecision CropPrecision { get; private set; }
        #endregion

        #region Constructor
        /// <summary>
        /// Starts with a zero threshold and NORMAL precision, so a default instance still sends a
        /// defined precision value.
        /// </summary>
        public CropParameter()
        {
            CropThreshold = 0;
            CropPrecision = eCropPrecision.NORMAL;
        }

        public CropParameter(byte cropThreshold, eCropPrecision cropPrecision)
        {
            CropThreshold = cropThreshold;
            CropPrecision = cropPrecision;
        }
        #endregion

        #region Private methods
        internal override CropParametersStruct ToStructEquivalent()
        {
            return new CropParametersStruct
            {
                bCropThreshold = CropThreshold,
                cropPrecision = (byte)CropPrecision,
            };
        }
        internal override void FillWithStructEquivalent(in CropParametersStruct cropParameterStruct)
        {
            CropThreshold = cropParameterStruct.bCropThreshold;
            CropPrecision = (eCropPrecision)cropParameterStruct.cropPrecision;
        }
        #endregion

    }
}
