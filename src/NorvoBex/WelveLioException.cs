using System;

namespace NorvoBex
{
    /// <summary>
    /// A CA adapter's failure with its error code.
    /// </summary>
    public class WelveLioException : Exception
    {
        public int Code { get; private set; }

        public WelveLioException(int code, string message, Exception inner) : base(message, inner)
        {
            Code = code;
        }
    }
}
