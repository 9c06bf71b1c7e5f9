using System;

namespace ChameleonCSharpWrapper
{
    /// <summary>
    /// Class that use to wrapped elements that return a CuResult to the user
    /// </summary>
    /// <typeparam name="T">Elements to wrapped</typeparam>
    public class Maybe<T>
    {
        /// <summary>
        /// A Cu_Result value that give us information about status of function
        /// </summary>
        public CuResult Result;
        /// <summary>
        /// Value wrapped
        /// </summary>
        public T Value;
        /// <summary>
        /// Construct of Maybe class
        /// </summary>
        /// <param name="result">A Cu_Result value that give us information about status of function</param>
        /// <param name="value">Value to wrapped</param>
        public Maybe (CuResult result, T value = default)
        {
            Result = result;
            Value = value;
        }

        /// <summary>
        /// Map a Maybe by a function
        /// </summary>
        /// <typeparam name="M">Expected return</typeparam>
        /// <param name="func">Function use to cast </param>
        /// <returns>Maybe of M</returns>
        public Maybe<M> Fmap<M>(Func<T, M> func) where M : class
        {
            // A failed result passes its code through without calling func, so func only ever sees
            // the value of a success.
            if (Result != CuResult.Success) { return new Maybe<M>(Result, null); }
            // func is called even when Value is null, as long as the result is a success.
            return new Maybe<M>(Result, func(Value));
        }

        /// <summary>
        /// Unwrapped the maybe
        /// </summary>
        /// <returns>Wrapped value if CuResult equal to <see cref="CuResult.Success"/></returns>
        public T Data
        {
            get
            {
                // Reading Data on a failed result throws instead of handing back a possibly null
                // Value.
                if (Result != CuResult.Success) { throw new ChameleonException(Result); }
                return Value;
            }
        }
    }

    /// <summary>
    /// Class that use to wrapped elements that return a CuResult to the user
    /// </summary>
    /// <typeparam name="T">Elements to wrapped</typeparam>
    public class MaybeValue<T>
    {
        /// <summary>
        /// A Cu_Result value that give us information about status of function
        /// </summary>
        public CuResult Result;
    }
}
