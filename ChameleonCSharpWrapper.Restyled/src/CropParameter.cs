/*
 * Holds a crop threshold byte and a precision level, and converts them to and from
 * CropParametersStruct. The precision enum is cast to a byte for the struct and cast back when
 * filling. The threshold is copied unchanged in both directions, and neither value is
 * range-checked.
 */
using ChameleonCSharpWrapper.Exceptions;

namespace ChameleonCSharpWrapper
{
	public class CropParameter : BaseChameleonInputOutput<CropParametersStruct>
	{
		public byte CropThreshold { get; private set; }

		public eCropPrecision CropPrecision { get; private set; }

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

		internal override CropParametersStruct ToStructEquivalent()
		{
			// A new struct is built on each call, and the precision is narrowed with an unchecked
			// byte cast.
			CropParametersStruct pStruct = new CropParametersStruct()
			{
				bCropThreshold = CropThreshold, 
				cropPrecision = (byte)CropPrecision
			};
			return pStruct;
		}

		internal override void FillWithStructEquivalent(in CropParametersStruct cropParameterStruct)
		{
			CropThreshold = cropParameterStruct.bCropThreshold;
			CropPrecision = (eCropPrecision)cropParameterStruct.cropPrecision;
		}
	}
}
