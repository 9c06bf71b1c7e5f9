/*
 * Accumulates eChameleonFeatures flags into one bit mask by OR-ing each added value, and
 * AddFeatures returns the same instance so that calls can be chained.
 */
namespace ChameleonCSharpWrapper
{
    public class ChameleonFeatures
    {
        public static ChameleonFeatures GetFeatures()
        {
            return new ChameleonFeatures();
        }

        public uint Features { get; private set; }

        public ChameleonFeatures AddFeatures(eChameleonFeatures workingParams)
        {
            Features |= (uint)workingParams;
            return this;
        }
    }
}
