/*
 * Holds three byte settings, peak filter, ADC threshold and space threshold, and converts them to
 * and from UltrasonicParametersStruct. Values are copied field for field in both directions with
 * no scaling or range check, so any byte from 0 to 255 passes through unchanged. Once built, the
 * settings change only through FillWithStructEquivalent.
 */
using ChameleonCSharpWrapper.Exceptions;

namespace ChameleonCSharpWrapper
{
    public class UltrasonicParameter: BaseChameleonInputOutput<UltrasonicParametersStruct>
    {
        public byte PeakFilter { get; private set; }
        
        public byte ADCThreshold { get; private set; }
        
        public byte SpaceThreshold { get; private set; }

        /// <summary>
        /// All three settings start at zero.
        /// </summary>
        public UltrasonicParameter()
        {
            PeakFilter = default;
            ADCThreshold = default;
            SpaceThreshold = default;
        }
        
        public UltrasonicParameter(byte peakFilter, byte adcThreshold, byte spaceThreshold)
        {
            PeakFilter = peakFilter;
            ADCThreshold = adcThreshold;
            SpaceThreshold = spaceThreshold;
        }

        internal override void FillWithStructEquivalent(in UltrasonicParametersStruct structEquivalent)
        {
            PeakFilter = structEquivalent.bPeakFilter;
            ADCThreshold = structEquivalent.bADCThreshold;
            SpaceThreshold = structEquivalent.bSpaceThreshold;
        }

        /// <summary>
        /// A new struct is returned on each call. Because it is a copy, changing it does not affect
        /// this object.
        /// </summary>
        internal override UltrasonicParametersStruct ToStructEquivalent()
        {
            UltrasonicParametersStruct pStruct = new UltrasonicParametersStruct()
            {
                bPeakFilter = PeakFilter,
                bADCThreshold = ADCThreshold,
                bSpaceThreshold = SpaceThreshold
            };
            return pStruct;
        }
    }
}
