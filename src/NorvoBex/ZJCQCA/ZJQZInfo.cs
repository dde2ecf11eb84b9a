namespace NorvoBex.ZJCQCA
{
    /// <summary>
    /// One seal of the cloud stamp, serialized with the same fields as SealInfo2.
    /// </summary>
    public class ZJQZInfo : NorvoBex.SealCertificates.SealInfo2
    {
    }
}
