using System;

namespace ChameleonCSharpWrapper
{
    /// <summary>
    /// A result code paired with a value. Value is only meaningful when Result is Success.
    /// </summary>
    public class Maybe<T>
    {
        public CuResult Result;

        public T Value;

        public Maybe(CuResult result, T value)
        {
            Result = result;
            Value = value;
        }

        public Maybe<M> Fmap<M>(Func<T,M> func) where M : class
        {
            // A failure is passed on unchanged and func is not run, so func only ever sees the
            // value of a successful call.
            if (Result != CuResult.Success) return new Maybe<M>(Result, default);

            return new Maybe<M>(Result, func(Value));
        }

        public T Data 
        {
            get
            {
                // Data throws on any non-Ok result, while Value gives the raw field without
                // checking.
                if (Result != CuResult.Success) throw new ChameleonException(Result);

                return Value;
            }
        }
    }

    public class MaybeValue<T>
    {
        public CuResult Result;
    }
}
