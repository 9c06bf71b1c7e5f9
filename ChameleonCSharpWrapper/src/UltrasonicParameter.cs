/*
 * Carries three byte-sized ultrasonic settings (peak filter, ADC threshold, space threshold) to
 * and from the native UltrasonicParametersStruct. ToStructEquivalent and FillWithStructEquivalent
 * map each property to its own field, one to one, so a round trip keeps all three values.
 */
using ChameleonCSharpWrapper.NativeLibraryWrapper;
using System.Runtime.CompilerServices;

namespace ChameleonCSharpWrapper
{
    // UltrasonicParametersStruct
    /// <summary>
    /// Parameters for handling ultrasonic sensor data
    /// </summary>
    public class UltrasonicParameter : BaseChameleonInputOutput<UltrasonicParametersStruct>
    {
        #region Public members

        public byte	PeakFilter { get; private set; }

        public byte	ADCThreshold { get; private set; }

        public byte	SpaceThreshold { get; private set; }
        #endregion

        #region Constructor
        /// <summary>
        /// Sets all three settings to zero. FillWithStructEquivalent replaces them when native
        /// values are read in.
        /// </summary>
        public UltrasonicParameter()
        {
            PeakFilter = 0;
            ADCThreshold = 0;
            SpaceThreshold = 0;
        }

        /// <summary>
        /// The values are stored as given, with no range check, so any byte from 0 to 255 is
        /// accepted.
        /// </summary>
        public UltrasonicParameter(byte peakFilter, byte adcThreshold, byte spaceThreshold)
        {
            PeakFilter = peakFilter;
            ADCThreshold = adcThreshold;
            SpaceThreshold = spaceThreshold;
        }
        #endregion

        #region Private methods
        internal override void FillWithStructEquivalent(in UltrasonicParametersStruct structEquivalent)
        {
            PeakFilter = structEquivalent.bPeakFilter;
            ADCThreshold = structEquivalent.bADCThreshold;
            SpaceThreshold = structEquivalent.bSpaceThreshold;
        }

        internal override UltrasonicParametersStruct ToStructEquivalent()
        {
            return new UltrasonicParametersStruct
            {
                bPeakFilter = PeakFilter,
                bADCThreshold = ADCThreshold,
                bSpaceThreshold = SpaceThreshold
            };
        }
        #endregion

    }
}
