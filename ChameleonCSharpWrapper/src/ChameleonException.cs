using System;

namespace ChameleonCSharpWrapper
{
    /// <summary>
    /// Exception raised when a wrapped value is read while the function did not succeed
    /// </summary>
    internal class ChameleonException : Exception
    {
        /// <summary>
        /// Return code that caused the exception
        /// </summary>
        public CuResult ReturnCode
        {
            get; private set;
        }

        /// <summary>
        /// The message comes from the error description for the code, and the raw code is kept for
        /// callers who catch this exception.
        /// </summary>
        public ChameleonException(CuResult result) : base(ChameleonTypesDetails.GetErrorDescrition(result))
        {
            ReturnCode = result;
        }
    }
}
