namespace NorvoBex
{
    /// <summary>
    /// Enumerations shared by WelveLio and the CA adapters.
    /// </summary>
    public static class WelveLioType
    {
        //0-MD5;1=SHA1
        public enum EpCreateTBFileHashMode
        {
            MD5 = 0,
            SHA1 = 1
        }

        public enum EpCreateTBFileAlgorithm
        {
        }

        public enum EpCreateTBFileOrgFileType
        {
            OrgFile
        }

        public enum X509Struct
        {
        }

        public enum EpCertType
        {
            MPDoubleCert
        }
    }
}

/// <summary>
/// Control kinds looked up by name for CA codes that have no branch of their own; no member name is in the
/// source, so it has none.
/// </summary>
public static class ThisDLLConstants
{
    public enum E_OPENWEB_Controls_Kind
    {
    }
}
