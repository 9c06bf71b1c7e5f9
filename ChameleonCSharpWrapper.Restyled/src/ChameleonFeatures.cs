/*
 * Accumulates feature flags into a uint bit mask by OR-ing each added value, and returns the same
 * object so calls can chain.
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
