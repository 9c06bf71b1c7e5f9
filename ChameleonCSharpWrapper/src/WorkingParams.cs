/*
 * Accumulates eCuWorkingParameter flags into one mask for the working-options argument of
 * InitLibrary by OR-ing each added value, and AddFeatures returns this so that calls can be
 * chained.
 */
namespace ChameleonCSharpWrapper
{
    public class WorkingParams
    {
        public static WorkingParams GetWorkingParams()
        {
            return new WorkingParams();
        }

        public uint WorkingOptions { get; private set; }

        public WorkingParams AddFeatures(eCuWorkingParameter workingParams)
        {
            WorkingOptions |= (uint)workingParams;
            return this;
        }
    }
}
