/*
 * Turns a failing CuResult into an exception whose message is that code's description text and
 * keeps the code.
 */
using System;

namespace ChameleonCSharpWrapper
{
    internal class ChameleonException : Exception
    {
        public CuResult ReturnCode { get; private set; }

        public ChameleonException(CuResult result) : base(ChameleonTypesDetails.GetErrorDescrition(result)) {
            ReturnCode = result;
        }
    }
}
