/*
 * Packs an original file and a header of named string fields into one container through the base
 * class's WriteContainer, producing the ZB, DY and BD kinds of file. The short public overloads
 * fill the extra parameters with empty strings and forward to a longer overload. For example,
 * CreateZBFile goes to CreateZBFileMore, which goes to CreateZBFileMoreWithPlatform. Every method
 * builds its header from Header, adds the keys that belong to its kind, and ends in
 * CreateSignedFile. CreateSignedFile stamps the Kind key and writes the container. No state is
 * kept between calls; each call builds a new dictionary.
 */
using System.Collections.Generic;

namespace CaVendor2
{
    /// <summary>
    /// CA type 2, which also builds the index (ZB), seal (DY) and Mongolian tender (BD) files: the original file
    /// with its header fields in the shared bid-file container. 1 on success, -1 when the original file cannot be
    /// read or the file cannot be written.
    /// </summary>
    internal class CaVendor2Backend : CaAbstractions.CaProviderBase
    {
        /// <summary>
        /// Fixed type number for this provider. It is not affected by the CAType header value that
        /// the WithPlatform methods write into files.
        /// </summary>
        public override int CAType()
        {
            return 2;
        }

        /// <summary>
        /// Sets Kind last, so it replaces any Kind already in the header. The original file is the
        /// container's only payload entry. The bool from WriteContainer is mapped to 1 or -1, and
        /// the caller's dictionary is changed in place.
        /// </summary>
        private int CreateSignedFile(string kind, string strOrgFilePath, string strFilePath, Dictionary<string, string> header)
        {
            header["Kind"] = kind;
            return WriteContainer(strFilePath, header, new[] { strOrgFilePath }) ? 1 : -1;
        }

        /// <summary>
        /// Builds the eleven keys shared by every kind of file, using the parameter names as key
        /// names. Values are stored as given, so a null argument becomes a null value and not a
        /// missing key. Callers add further keys with the indexer, which overwrites an existing key
        /// instead of throwing.
        /// </summary>
        private static Dictionary<string, string> Header(string Guid, string UserIdentifier, string ZBRPublicKey, string ZBREncryptPublicKey, string DigitalSignal, string DigitalSignalHash, string BiaoDuanNo, string BiaoDuanName, string UnitName, string Version, string SoftName)
        {
            return new Dictionary<string, string>
            {
                { "Guid", Guid }, { "UserIdentifier", UserIdentifier }, { "ZBRPublicKey", ZBRPublicKey }, { "ZBREncryptPublicKey", ZBREncryptPublicKey },
                { "DigitalSignal", DigitalSignal }, { "DigitalSignalHash", DigitalSignalHash }, { "BiaoDuanNo", BiaoDuanNo }, { "BiaoDuanName", BiaoDuanName },
                { "UnitName", UnitName }, { "Version", Version }, { "SoftName", SoftName }
            };
        }

        public int CreateZBFile(string strOrgFilePath, string strZBFilePath, string ZBFileGuid, string UserIdentifier, string ZBRPublicKey, string ZBREncryptPublicKey, string ZBFileDigitalSignal, string ZBFileDigitalSignalHash, int IsHaveCAD, string BiaoDuanNo, string BiaoDuanName, string UnitName, string Version, string SoftName)
        {
            // The empty SoftVersion and SoftVersionHash, and the empty CAType and PlatFormCode
            // added one level down, give files from all three ZB entry points the same key set.
            // Values that were not supplied appear as empty strings.
            return CreateZBFileMore(strOrgFilePath, strZBFilePath, ZBFileGuid, UserIdentifier, ZBRPublicKey, ZBREncryptPublicKey, ZBFileDigitalSignal, ZBFileDigitalSignalHash, IsHaveCAD, BiaoDuanNo, BiaoDuanName, UnitName, Version, SoftName, "", "");
        }

        public int CreateZBFileMore(string strOrgFilePath, string strZBFilePath, string ZBFileGuid, string UserIdentifier, string ZBRPublicKey, string ZBREncryptPublicKey, string ZBFileDigitalSignal, string ZBFileDigitalSignalHash, int IsHaveCAD, string BiaoDuanNo, string BiaoDuanName, string UnitName, string Version, string SoftName, string SoftVersion, string SoftVersionHash)
        {
            return CreateZBFileMoreWithPlatform(strOrgFilePath, strZBFilePath, ZBFileGuid, UserIdentifier, ZBRPublicKey, ZBREncryptPublicKey, ZBFileDigitalSignal, ZBFileDigitalSignalHash, IsHaveCAD, BiaoDuanNo, BiaoDuanName, UnitName, Version, SoftName, SoftVersion, SoftVersionHash, "", "");
        }

        public int CreateZBFileMoreWithPlatform(string strOrgFilePath, string strZBFilePath, string ZBFileGuid, string UserIdentifier, string ZBRPublicKey, string ZBREncryptPublicKey, string ZBFileDigitalSignal, string ZBFileDigitalSignalHash, int IsHaveCAD, string BiaoDuanNo, string BiaoDuanName, string UnitName, string Version, string SoftName, string SoftVersion, string SoftVersionHash, string CAType, string PlatFormCode)
        {
            Dictionary<string, string> header = Header(ZBFileGuid, UserIdentifier, ZBRPublicKey, ZBREncryptPublicKey, ZBFileDigitalSignal, ZBFileDigitalSignalHash, BiaoDuanNo, BiaoDuanName, UnitName, Version, SoftName);
            // Stored as decimal text, so 1 becomes "1" and 0 becomes "0".
            header["IsHaveCAD"] = IsHaveCAD.ToString();
            header["SoftVersion"] = SoftVersion;
            header["SoftVersionHash"] = SoftVersionHash;
            header["CAType"] = CAType;
            header["PlatFormCode"] = PlatFormCode;
            return CreateSignedFile("ZB", strOrgFilePath, strZBFilePath, header);
        }

        /// <summary>
        /// This method does not forward to the other ZB overloads. It adds PMName, and it writes no
        /// CAType or PlatFormCode keys, so its header differs from the one
        /// CreateZBFileMoreWithPlatform produces.
        /// </summary>
        public int CreateZBFileExMore(string strOrgFilePath, string strZBFilePath, string ZBFileGuid, string UserIdentifier, string ZBRPublicKey, string ZBREncryptPublicKey, string ZBFileDigitalSignal, string ZBFileDigitalSignalHash, int IsHaveCAD, string BiaoDuanNo, string BiaoDuanName, string UnitName, string Version, string SoftName, string PMName, string SoftVersion, string SoftVersionHash)
        {
            Dictionary<string, string> header = Header(ZBFileGuid, UserIdentifier, ZBRPublicKey, ZBREncryptPublicKey, ZBFileDigitalSignal, ZBFileDigitalSignalHash, BiaoDuanNo, BiaoDuanName, UnitName, Version, SoftName);
            header["IsHaveCAD"] = IsHaveCAD.ToString();
            header["PMName"] = PMName;
            header["SoftVersion"] = SoftVersion;
            header["SoftVersionHash"] = SoftVersionHash;
            return CreateSignedFile("ZB", strOrgFilePath, strZBFilePath, header);
        }

        public int CreateDYFileMore(string strOrgFilePath, string strDYFilePath, string DYGuid, string UserIdentifier, string ZBRPublicKey, string ZBREncryptPublicKey, string DYFileDigitalSignal, string DYFileDigitalSignalHash, int IsHaveCAD, string BiaoDuanNo, string BiaoDuanName, string UnitName, string Version, string SoftName, string SoftVersion, string SoftVersionHash)
        {
            // Same forwarding as the ZB chain: CAType and PlatFormCode are written as empty
            // strings.
            return CreateDYFileMoreWithPlatform(strOrgFilePath, strDYFilePath, DYGuid, UserIdentifier, ZBRPublicKey, ZBREncryptPublicKey, DYFileDigitalSignal, DYFileDigitalSignalHash, IsHaveCAD, BiaoDuanNo, BiaoDuanName, UnitName, Version, SoftName, SoftVersion, SoftVersionHash, "", "");
        }

        public int CreateDYFileMoreWithPlatform(string strOrgFilePath, string strDYFilePath, string DYGuid, string UserIdentifier, string ZBRPublicKey, string ZBREncryptPublicKey, string DYFileDigitalSignal, string DYFileDigitalSignalHash, int IsHaveCAD, string BiaoDuanNo, string BiaoDuanName, string UnitName, string Version, string SoftName, string SoftVersion, string SoftVersionHash, string CAType, string PlatFormCode)
        {
            // The seal's own guid and signature values go into the shared Guid, DigitalSignal and
            // DigitalSignalHash keys, so DY and ZB headers use identical key names.
            Dictionary<string, string> header = Header(DYGuid, UserIdentifier, ZBRPublicKey, ZBREncryptPublicKey, DYFileDigitalSignal, DYFileDigitalSignalHash, BiaoDuanNo, BiaoDuanName, UnitName, Version, SoftName);
            header["IsHaveCAD"] = IsHaveCAD.ToString();
            header["SoftVersion"] = SoftVersion;
            header["SoftVersionHash"] = SoftVersionHash;
            header["CAType"] = CAType;
            header["PlatFormCode"] = PlatFormCode;
            return CreateSignedFile("DY", strOrgFilePath, strDYFilePath, header);
        }

        public int CreateBDFile(string strOrgFilePath, string strBDFilePath, string BDGuid, string UserIdentifier, string ZBRPublicKey, string BDFileDigitalSignal, string BDFileDigitalSignalHash, string BiaoDuanNo, string BiaoDuanName, string UnitName, string Version, string SoftName)
        {
            return CreateBDFileWithPlatform(strOrgFilePath, strBDFilePath, BDGuid, UserIdentifier, ZBRPublicKey, BDFileDigitalSignal, BDFileDigitalSignalHash, BiaoDuanNo, BiaoDuanName, UnitName, Version, SoftName, "", "");
        }

        public int CreateBDFileWithPlatform(string strOrgFilePath, string strBDFilePath, string BDGuid, string UserIdentifier, string ZBRPublicKey, string BDFileDigitalSignal, string BDFileDigitalSignalHash, string BiaoDuanNo, string BiaoDuanName, string UnitName, string Version, string SoftName, string CAType, string PlatFormCode)
        {
            // The ZBREncryptPublicKey key is always an empty string for BD. BD headers also never
            // carry IsHaveCAD, SoftVersion or SoftVersionHash.
            Dictionary<string, string> header = Header(BDGuid, UserIdentifier, ZBRPublicKey, "", BDFileDigitalSignal, BDFileDigitalSignalHash, BiaoDuanNo, BiaoDuanName, UnitName, Version, SoftName);
            header["CAType"] = CAType;
            header["PlatFormCode"] = PlatFormCode;
            return CreateSignedFile("BD", strOrgFilePath, strBDFilePath, header);
        }
    }
}
