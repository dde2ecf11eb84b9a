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

namespace NorvoBex.ZJCQCA
{
    /// <summary>
    /// One seal of the cloud stamp, serialized with the same fields as SealInfo2.
    /// </summary>
    public class ZJQZInfo : NorvoBex.SealCertificates.SealInfo2
    {
    }
}
