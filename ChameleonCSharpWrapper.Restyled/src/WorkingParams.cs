/*
 * Accumulates working-parameter flags into a uint bit mask by OR-ing each added value, and returns
 * the same object for chaining.
 */
namespace ChameleonCSharpWrapper
{
    public class WorkingParams
    {
        public static WorkingParams GetWorkingParams()
        {
            return new WorkingParams();
        }

        public WorkingParams AddFeatures(eCuWorkingParameter workingParams)
        {
            WorkingOptions |= (uint)workingParams;
            return this;
        }

        public uint WorkingOptions { get; private set; } = 0;
    }
}
