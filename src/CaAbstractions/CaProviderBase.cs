/*
 * Gives CA adapters CABase defaults for when no signing device is present: device and certificate
 * queries answer -1, "", false or an empty object, and machine identity, hashing, symmetric
 * encryption and the bid-file container are built here once. Every CreateLastTBFile variant goes
 * through CreateTBContainer. It fills a header, digests the original files, encrypts them under a
 * random session key that WrapKey encrypts to each certificate, and hands everything to
 * WriteContainer, which writes a zip. The DecryptFile members go through OpenTBContainer, which
 * reads that zip back, tries each session key with Crypt and writes the files out only when their
 * digests match. GetSeparator both joins and splits paths, keys and digests, so a container must
 * be opened with the same separator it was written with. Most failures are logged with WriteLog
 * and come back as "", false or -1 instead of being thrown.
 */
using NorvoBex;
using NorvoBex.TBFile;
using System;
using Newtonsoft.Json;
using Org.BouncyCastle.Crypto.Digests;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Paddings;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;

namespace CaAbstractions
{
    /// <summary>
    /// Shared base of the CA adapters: every CABase member as an override. Device members give the answer
    /// CABase names for a missing key (-1, "" or false); the shared services are written here once for all
    /// adapters.
    /// </summary>
    public abstract class CaProviderBase : CABase
    {
        /// <summary>
        /// Status values held as the text "True" and "False", protected so derived adapters can
        /// read or replace them.
        /// </summary>
        protected string _Recode = "True";
        protected string _ErrorCode = "False";

        /// <summary>
        /// Empty builders rather than null, so a caller can append to or print the result without a
        /// null check.
        /// </summary>
        public override System.Text.StringBuilder EpClientJS()
        {
            return new System.Text.StringBuilder();
        }

        public override System.Text.StringBuilder EpClientObj()
        {
            return new System.Text.StringBuilder();
        }

        public override System.Text.StringBuilder EpClientJS4JS()
        {
            return new System.Text.StringBuilder();
        }

        public override string EpClientAxdName()
        {
            return "";
        }

        public override string ZhengShuType()
        {
            return "";
        }

        /// <summary>
        /// An empty array rather than null, so callers can enumerate it directly.
        /// </summary>
        public override string[] GetProgID()
        {
            return new string[0];
        }

        public override int CAInit(int CAType)
        {
            return -1;
        }

        /// <summary>
        /// CAInit opens nothing here, so there is nothing to release.
        /// </summary>
        public override void CAClose()
        {
        }

        public override int CertInit(int CertType, string szSignCert, string szEncCert)
        {
            return -1;
        }

        public override string GetCertValidDate()
        {
            return "";
        }

        public override string GetCertDN(string WhichDN)
        {
            return "";
        }

        public override string GetCertUnitName()
        {
            return "";
        }

        public override string GetCertSN()
        {
            return "";
        }

        public override string GetCertConext()
        {
            return "";
        }

        public override string GetCertEncrypt()
        {
            return "";
        }

        public override string GetSignatureInfo(string license = "")
        {
            return "";
        }

        public override string GetCertSKID()
        {
            return "";
        }

        public override string GetMACAddr()
        {
            return ComFunction.GetMac("-");
        }

        public override string GetHardDiskID()
        {
            return ComFunction.GetHardDiskID();
        }

        public override string GetCPUID()
        {
            return ComFunction.GetiWeboaCPUID();
        }

        /// <summary>
        /// Worked: with MAC text m, disk text d, CPU text c and seed s, the key is "m|d|c|s". Two
        /// machines with identical hardware texts still differ as long as each keeps its own seed
        /// file. An adapter that overrides GetSeparatorC changes every key it produces.
        /// </summary>
        public override string GetCurrentMachineKey()
        {
            return GetCurrentMachineKeyExt() + GetSeparatorC() + MachineSeed();
        }

        public override string GetCurrentMachineKeyExt()
        {
            // Joined with GetSeparatorC ("|"), not GetSeparator (";"), so machine keys and the
            // bid-file lists use different separators.
            return string.Join(GetSeparatorC(), GetMACAddr(), GetHardDiskID(), GetCPUID());
        }

        /// <summary>
        /// The same three fields as GetCurrentMachineKeyExt, taken from the ComFunction variants,
        /// and without the machine seed.
        /// </summary>
        public override string GetCurrentMachineKeyAll()
        {
            return string.Join(GetSeparatorC(), ComFunction.GetiWebOAMacExt(), ComFunction.GetiWeboaHDAll(), ComFunction.GetiWeboaCPUIDAll());
        }

        public override string GetMotherBoardSerialNumber()
        {
            return ComFunction.GetiWeboaMotherBoardSerialNumber();
        }

        public override string GetBiosID()
        {
            // A null list from the WMI query falls back to the sysfs file. An empty list gives ""
            // instead, and when several serials come back only the first is used.
            List<string> serials = ComFunction.Wmi("Win32_BIOS", "SerialNumber");
            return serials != null ? serials.FirstOrDefault() ?? "" : ComFunction.ReadSys("/sys/class/dmi/id/product_serial");
        }

        public override string GetPin()
        {
            return "";
        }

        public override void SetPin(string pwd, string pinflag)
        {
        }

        /// <summary>
        /// Signing and verifying answer "" here. SignFile and FileVerify are built on these two, so
        /// an adapter that overrides them gets file signing as well.
        /// </summary>
        public override string SignData(string strData, short nDigest)
        {
            return "";
        }

        public override string DataVerify(string strOrgData,string strCer,string StrDs, short nDigest, string strAddress, short intPort, short intSerVerify)
        {
            return "";
        }

        public override string DataVerifyOnServer(string OrgDate, string Cer, string Ds)
        {
            return "";
        }

        public override string DataVerifyOnServerJsonModel(string OrgDate, string Cer, string Ds)
        {
            // Wraps the plain result as JSON {"result": ...}. With the default DataVerifyOnServer
            // that is {"result":""}, so an adapter only has to override DataVerifyOnServer to
            // change both.
            return JsonConvert.SerializeObject(new { result = DataVerifyOnServer(OrgDate, Cer, Ds) });
        }

        public override string SignFile(string strFileName, WelveLioType.EpCreateTBFileHashMode nDigest)
        {
            // The file's digest (hex) is what gets signed, so FileVerify checks the same text.
            return SignData(ComFunction.HashBytes(File.ReadAllBytes(strFileName), nDigest), (short)nDigest);
        }

        public override string FileVerify(string strFileName, string strCer, string StrDs, short nDigest, string strAddress, short intPort, short intSerVerify)
        {
            // The short digest code is cast to the same hash-mode enum SignFile uses, so
            // DataVerify checks the signature over the same digest text SignFile signed. The whole
            // file is read into memory.
            return DataVerify(ComFunction.HashBytes(File.ReadAllBytes(strFileName), (WelveLioType.EpCreateTBFileHashMode)nDigest), strCer, StrDs, nDigest, strAddress, intPort, intSerVerify);
        }

        public override RtnMsg ProcessTBFileRequest(TBFileCAContext request)
        {
            // Bid-file requests and CreateZBFile both answer the shared "no device" error from
            // NoDevice.
            return NoDevice();
        }

        public override bool IsCheckOverdue()
        {
            return false;
        }

        public override int CheckUserPin(string StrPwd)
        {
            // 0: no key control installed
            return 0;
        }

        public override int GetCerType()
        {
            return -1;
        }

        public override string GetDeviceNum()
        {
            return "";
        }

        public override string GetDeviceNumWithLic(string licence)
        {
            return "";
        }

        public override string GetDevCompany()
        {
            return "";
        }

        public override bool NeedRootCheck()
        {
            return false;
        }

        public override int CheckPinLevel()
        {
            return -1;
        }

        public override bool IsSilentInstall()
        {
            return false;
        }

        public override string GetCertSubject()
        {
            return "";
        }

        /// <summary>
        /// Both of these checks default to on, unlike the other boolean queries here, which default
        /// to false.
        /// </summary>
        public override bool IsNeedCheckGetCertSN()
        {
            return true;
        }

        public override bool IsNeedCheckCertEncrypt()
        {
            return true;
        }

        public override int Repair4D2(int repairType)
        {
            return -1;
        }

        public override string GetUnitOrgNum()
        {
            return "";
        }

        public override string ClientSignCertAllCN()
        {
            return "";
        }

        public override string GetUnitNameForPersonKey()
        {
            return "";
        }

        public override string GetSealInfo(string ext)
        {
            return "";
        }

        /// <summary>
        /// Separator for the fields of the machine keys.
        /// </summary>
        public override string GetSeparatorC()
        {
            return "|";
        }

        /// <summary>
        /// Splits and joins the lists of paths, certificates, session keys and digests throughout
        /// the bid-file code. CreateTBContainer and OpenTBContainer must agree on it.
        /// </summary>
        public override string GetSeparator()
        {
            return ";";
        }

        public override RtnMsg CreateTBFile(Dictionary<string, string> dicParam)
        {
            // A missing key reads as "", so absent parameters reach CreateLastTBFile as empty
            // strings instead of throwing.
            Func<string, string> get = key => dicParam.ContainsKey(key) ? dicParam[key] : "";
            // An empty CryptType means 1 and an empty Digest means 0. Example: {"CryptType": "",
            // "Digest": "1"} gives intCryptType 1 and nDigest 1. Any other non-numeric text makes
            // int.Parse or short.Parse throw, and that exception is not caught in this method.
            string result = CreateLastTBFile(get("OrgFilePath"), get("TBFilePath"), get("CertPath"), int.Parse(get("CryptType") == "" ? "1" : get("CryptType")), short.Parse(get("Digest") == "" ? "0" : get("Digest")),
                get("TBFileGuid"), get("FileGLGuid"), get("BiaoDuanNo"), get("BiaoDuanName"), get("Version"), get("SoftVersion"), get("SoftVersionHash"));
            // CreateTBContainer reports every failure as "", so an empty result is the only
            // failure signal here.
            if (result == "")
            {
                return RtnMsg.Error(ErrorCodes.GeneralFailure, "CreateTBFile failed");
            }
            RtnMsg msg = RtnMsg.Good;
            // On success the content is what CreateTBContainer returned: the wrapped session keys,
            // or the digests for an unencrypted file.
            msg.RtnContent = result;
            return msg;
        }

        public override RtnMsg CreateZBFile(Dictionary<string, string> dicParam)
        {
            return NoDevice();
        }

        public override string CreateLastTBFileExt(string strOrgFilePaths, int OrgFileCount, string strTBFilePath, string strZBDLCertPath, string strTRBCertsPath, string strZBBCertPath, int ZBBCertsCount, int intCryptType, int nDigest, string TBFileGuid, string FileGLGuid, string strBiaoDuanNo, string strBiaoDuanName, string strVersion, string strSoftVersion)
        {
            // Passes "" as the file type. The certificate list is built in a fixed order, and that
            // order fixes the order of the returned wrapped keys.
            Dictionary<string, string> header = TBHeader(TBFileGuid, FileGLGuid, strBiaoDuanNo, strBiaoDuanName, strVersion, strSoftVersion, "");
            List<string> certs = new List<string> { strZBDLCertPath };
            certs.AddRange(strTRBCertsPath.Split(new[] { GetSeparator() }, StringSplitOptions.RemoveEmptyEntries));
            // Worked: strTRBCertsPath "a;b", strZBBCertPath "c;d;e" and ZBBCertsCount 2 give
            // [ZBDL, a, b, c, d], so five keys come back in that order. Empty entries are dropped
            // before Take counts, a count beyond the list takes all, and a negative count takes
            // none.
            certs.AddRange(strZBBCertPath.Split(new[] { GetSeparator() }, StringSplitOptions.RemoveEmptyEntries).Take(ZBBCertsCount));
            return CreateTBContainer(strOrgFilePaths, strTBFilePath, certs, intCryptType, nDigest, "AES", header);
        }

        public override string CreateLastTBFile(string strOrgFilePath, string strTBFilePath, string strCertPath, int intCryptType, short nDigest, string TBFileGuid, string FileGLGuid,string strBiaoDuanNo, string strBiaoDuanName, string strVersion, string strSoftVersion,string strSoftVersionHash)
        {
            // One recipient; the last argument fills the header's FileType field.
            return CreateTBContainer(strOrgFilePath, strTBFilePath, new[] { strCertPath }, intCryptType, nDigest, "AES", TBHeader(TBFileGuid, FileGLGuid, strBiaoDuanNo, strBiaoDuanName, strVersion, strSoftVersion, strSoftVersionHash));
        }

        public override string CreateLastTBFileJSZX(string strOrgFilePath, string strTBFilePath, string strCertPath,string strZXCertPath, int intCryptType, short nDigest, string TBFileGuid, string FileGLGuid, string strBiaoDuanNo, string strBiaoDuanName, string strVersion, string strSoftVersion,string strSoftVersionHash)
        {
            // Two recipients: the result is the first certificate's wrapped key, then the
            // second's, joined by GetSeparator, with empty paths skipped.
            return CreateTBContainer(strOrgFilePath, strTBFilePath, new[] { strCertPath, strZXCertPath }, intCryptType, nDigest, "AES", TBHeader(TBFileGuid, FileGLGuid, strBiaoDuanNo, strBiaoDuanName, strVersion, strSoftVersion, strSoftVersionHash));
        }

        public override string CreateLastTBFileZJS(string strOrgFilePath, string strTBFilePath, string strCertPath, string strZJSCertPath,int intCryptType, short nDigest, string TBFileGuid, string FileGLGuid, string strBiaoDuanNo, string strBiaoDuanName, string strVersion, string strSoftVersion, string strSoftVersionHash)
        {
            return CreateTBContainer(strOrgFilePath, strTBFilePath, new[] { strCertPath, strZJSCertPath }, intCryptType, nDigest, "AES", TBHeader(TBFileGuid, FileGLGuid, strBiaoDuanNo, strBiaoDuanName, strVersion, strSoftVersion, strSoftVersionHash));
        }

        public override string CreateLastTBFileZJS(string strOrgFilePath, int OrgFileCountstring, string strTBFilePath, string strCertPath, string strZJSCertPath, int intCryptType, short nDigest, string TBFileGuid, string FileGLGuid, string strBiaoDuanNo, string strBiaoDuanName, string strVersion, string strSoftVersion, string strSoftVersionHash)
        {
            return CreateTBContainer(strOrgFilePath, strTBFilePath, new[] { strCertPath, strZJSCertPath }, intCryptType, nDigest, "AES", TBHeader(TBFileGuid, FileGLGuid, strBiaoDuanNo, strBiaoDuanName, strVersion, strSoftVersion, strSoftVersionHash));
        }

        public override string CreateLastTBFile(string strOrgFilePath, int OrgFileCountstring, string strTBFilePath, string strCertPath, int intCryptType, short nDigest, string TBFileGuid, string FileGLGuid, string strBiaoDuanNo, string strBiaoDuanName, string strVersion, string strSoftVersion, string strSoftVersionHash)
        {
            return CreateTBContainer(strOrgFilePath, strTBFilePath, new[] { strCertPath }, intCryptType, nDigest, "AES", TBHeader(TBFileGuid, FileGLGuid, strBiaoDuanNo, strBiaoDuanName, strVersion, strSoftVersion, strSoftVersionHash));
        }

        public override string CreateLastTBFileMore(string strOrgFilePath, string strTBFilePath, string strCertPath, int intCryptType, short nDigest, string TBFileGuid, string FileGLGuid, string strBiaoDuanNo, string strBiaoDuanName, string strVersion, string strSoftVersion, string strSoftVersionHash, string strPMName)
        {
            Dictionary<string, string> header = TBHeader(TBFileGuid, FileGLGuid, strBiaoDuanNo, strBiaoDuanName, strVersion, strSoftVersion, strSoftVersionHash);
            // PMName is added after TBHeader as one more header field. The indexer adds it without
            // throwing on a repeated name.
            header["PMName"] = strPMName;
            return CreateTBContainer(strOrgFilePath, strTBFilePath, new[] { strCertPath }, intCryptType, nDigest, "AES", header);
        }

        public override string CreateLastTBFile_NJSL(string strOrgFilePath, string strTBFilePath, string strCertPath, int intCryptType, short nDigest, string TBFileGuid, string FileGLGuid, string strBiaoDuanNo, string strBiaoDuanName, string strVersion, string strSoftVersion, string strFileType,string strPMName)
        {
            // Here strFileType goes straight into the FileType slot, and PMName is added the same
            // way as in CreateLastTBFileMore.
            Dictionary<string, string> header = TBHeader(TBFileGuid, FileGLGuid, strBiaoDuanNo, strBiaoDuanName, strVersion, strSoftVersion, strFileType);
            header["PMName"] = strPMName;
            return CreateTBContainer(strOrgFilePath, strTBFilePath, new[] { strCertPath }, intCryptType, nDigest, "AES", header);
        }

        public override string CreateLastTBFile_SM2(string strOrgFilePath, string strTBFilePath, string strCertPath, int intCryptType, short nDigest, string TBFileGuid, string FileGLGuid, string strBiaoDuanNo, string strBiaoDuanName, string strVersion, string strSoftVersion,string strSoftVersionHash)
        {
            // The same container as CreateLastTBFile, but encrypted with SM4 instead of AES. Key
            // wrapping still picks SM2 or RSA per certificate.
            return CreateTBContainer(strOrgFilePath, strTBFilePath, new[] { strCertPath }, intCryptType, nDigest, "SM4", TBHeader(TBFileGuid, FileGLGuid, strBiaoDuanNo, strBiaoDuanName, strVersion, strSoftVersion, strSoftVersionHash));
        }

        public override string CreateLastTBFile_SM2(string strOrgFilePath, int OrgFileCountstring, string strTBFilePath, string strCertPath, int intCryptType, short nDigest, string TBFileGuid, string FileGLGuid, string strBiaoDuanNo, string strBiaoDuanName, string strVersion, string strSoftVersion, string strSoftVersionHash)
        {
            return CreateTBContainer(strOrgFilePath, strTBFilePath, new[] { strCertPath }, intCryptType, nDigest, "SM4", TBHeader(TBFileGuid, FileGLGuid, strBiaoDuanNo, strBiaoDuanName, strVersion, strSoftVersion, strSoftVersionHash));
        }

        public override string CreateLastTBFile_Old(string strOrgFilePath, string strTBFilePath, string strCertPath, int intCryptType, short nDigest, string TBFileGuid, string FileGLGuid, string strBiaoDuanNo, string strBiaoDuanName, string strVersion, string strSoftVersion,string strSoftVersionHash)
        {
            return CreateTBContainer(strOrgFilePath, strTBFilePath, new[] { strCertPath }, intCryptType, nDigest, "AES", TBHeader(TBFileGuid, FileGLGuid, strBiaoDuanNo, strBiaoDuanName, strVersion, strSoftVersion, strSoftVersionHash));
        }

        public override string CreateLastTBFile_3DES(string strOrgFilePath, string strTBFilePath, string strCertPath, int intCryptType, short nDigest, string TBFileGuid, string FileGLGuid, string strBiaoDuanNo, string strBiaoDuanName, string strVersion, string strSoftVersion, string strSoftVersionHash)
        {
            // 3DES variant: Crypt uses only the first 24 bytes of the hashed key, with an 8-byte
            // IV.
            return CreateTBContainer(strOrgFilePath, strTBFilePath, new[] { strCertPath }, intCryptType, nDigest, "3DES", TBHeader(TBFileGuid, FileGLGuid, strBiaoDuanNo, strBiaoDuanName, strVersion, strSoftVersion, strSoftVersionHash));
        }

        public override string CreateLastTBFile_3DES(string strOrgFilePath, int OrgFileCountstring, string strTBFilePath, string strCertPath, int intCryptType, short nDigest, string TBFileGuid, string FileGLGuid, string strBiaoDuanNo, string strBiaoDuanName, string strVersion, string strSoftVersion, string strSoftVersionHash)
        {
            return CreateTBContainer(strOrgFilePath, strTBFilePath, new[] { strCertPath }, intCryptType, nDigest, "3DES", TBHeader(TBFileGuid, FileGLGuid, strBiaoDuanNo, strBiaoDuanName, strVersion, strSoftVersion, strSoftVersionHash));
        }

        public override string CreateLastTBFile_HB(string strOrgFilePath, string strTBFilePath, string strPwd, string strCertPath, int intCryptType, short nDigest, string TBFileGuid, string FileGLGuid, string strBiaoDuanNo, string strBiaoDuanName, string strVersion, string strSoftVersion, string strSoftVersionHash)
        {
            // Passes "" as the file type, then stores the last argument under SoftVersionHash
            // instead.
            Dictionary<string, string> header = TBHeader(TBFileGuid, FileGLGuid, strBiaoDuanNo, strBiaoDuanName, strVersion, strSoftVersion, "");
            header["SoftVersionHash"] = strSoftVersionHash;
            // The password is passed on, so the header also gets a Password field encrypted under
            // the session key.
            return CreateTBContainer(strOrgFilePath, strTBFilePath, new[] { strCertPath }, intCryptType, nDigest, "AES", header, strPwd);
        }

        public override string CreateLastTBFile_HB(string strOrgFilePath, int OrgFileCountstring, string strTBFilePath, string strPwd, string strCertPath, int intCryptType, short nDigest, string TBFileGuid, string FileGLGuid, string strBiaoDuanNo, string strBiaoDuanName, string strVersion, string strSoftVersion, string strSoftVersionHash)
        {
            Dictionary<string, string> header = TBHeader(TBFileGuid, FileGLGuid, strBiaoDuanNo, strBiaoDuanName, strVersion, strSoftVersion, "");
            header["SoftVersionHash"] = strSoftVersionHash;
            return CreateTBContainer(strOrgFilePath, strTBFilePath, new[] { strCertPath }, intCryptType, nDigest, "AES", header, strPwd);
        }

        public override string DecryptFile(string strEncName, string strSourceFile, string strSK, WelveLioType.EpCreateTBFileAlgorithm Algorithm, int iTechOrEconFlag, int iTotalFileCount, string strMajorVersion = "3", WelveLioType.EpCreateTBFileOrgFileType orgFileType = WelveLioType.EpCreateTBFileOrgFileType.OrgFile, long iStartPos = 0)
        {
            // Maps the container result to the strings "true" and "false". The cipher applied is
            // the one recorded in the container header.
            return OpenTBContainer(strEncName, strSourceFile, strSK, "") ? "true" : "false";
        }

        public override bool DecryptFile(string strEncName, string strSourceFile, string strSK, string strVerify)
        {
            // An empty verify text makes the digests stored inside the container the reference.
            return OpenTBContainer(strEncName, strSourceFile, strSK, strVerify);
        }

        internal override bool DecryptFile(string strEncName, string strSourceFile, string strSK, string strVerify, int iTechOrEconFlag)
        {
            return OpenTBContainer(strEncName, strSourceFile, strSK, strVerify);
        }

        public override bool DecryptFileEx(string strEncFiles, string strSourceFile, string strSKs, int SrcFileCount, string strVerify)
        {
            // Worked: encFiles "a.tb;b.tb" with strSKs "k1;k2" opens a.tb with k1 and b.tb with
            // k2. With strSKs "k1" the counts differ, so each container gets the whole key list to
            // try.
            string[] encFiles = strEncFiles.Split(new[] { GetSeparator() }, StringSplitOptions.RemoveEmptyEntries);
            string[] keys = strSKs.Split(new[] { GetSeparator() }, StringSplitOptions.RemoveEmptyEntries);
            // An empty file list, or one made only of separators, returns false without opening
            // anything.
            bool ok = encFiles.Length > 0;
            // Stops at the first container that fails, so files already written by earlier
            // containers stay on disk.
            for (int i = 0; i < encFiles.Length && ok; i++)
            {
                // Only the first container is checked against strVerify; later ones are checked
                // against the digests in their own headers. Their output goes to strSourceFile.1,
                // .2 and so on.
                ok = OpenTBContainer(encFiles[i], i == 0 ? strSourceFile : strSourceFile + "." + i, keys.Length == encFiles.Length ? keys[i] : strSKs, i == 0 ? strVerify : "");
            }
            return ok;
        }

        public override string GetEncryptSK(string strData, string strCertPath)
        {
            try
            {
                // WrapKey throws on an unreadable certificate or a failed encryption; this turns
                // that into a logged "".
                return WrapKey(strData, strCertPath);
            }
            catch (Exception ex)
            {
                WriteLog(LogLevel.Error, "GetEncryptSK " + strCertPath + ": " + ex.Message);
                return "";
            }
        }

        public override string GetDecryptSK(string strData)
        {
            return "";
        }

        public override string EncryptStr(string Mac, string Pwd)
        {
            // Encrypts Pwd under a key Crypt derives from the Mac text, so the same text is needed
            // to decrypt. The output starts with a random IV, so it differs on every call even for
            // the same input.
            return Convert.ToBase64String(Crypt("AES", Mac, Encoding.UTF8.GetBytes(Pwd), true));
        }

        public override string EncryptStr(string Mac, string Pwd, System.Text.Encoding encoding)
        {
            // The same encryption with a caller-chosen text encoding, returned through
            // ComFunction.ToHex instead of Base64.
            return ComFunction.ToHex(Crypt("AES", Mac, encoding.GetBytes(Pwd), true));
        }

        public override string DecryptEx(string MacCry, System.Text.StringBuilder strOut)
        {
            try
            {
                // Even-length text made only of hex digits is decoded as hex, everything else as
                // Base64. Example: "0A1B" becomes the bytes 0x0A, 0x1B. Base64 text that happens
                // to contain only hex characters also takes the hex branch.
                byte[] cipher = Regex.IsMatch(MacCry, "^([0-9A-Fa-f]{2})+$")
                    ? Enumerable.Range(0, MacCry.Length / 2).Select(i => Convert.ToByte(MacCry.Substring(i * 2, 2), 16)).ToArray()
                    : Convert.FromBase64String(MacCry);
                // The key is this machine's GetMACAddr text, so this reverses EncryptStr only when
                // EncryptStr got that same text as Mac and the plain text was UTF-8.
                string text = Encoding.UTF8.GetString(Crypt("AES", GetMACAddr(), cipher, false));
                // strOut is appended to only on success; on failure it is left as it was.
                strOut.Append(text);
                return text;
            }
            catch (Exception ex)
            {
                WriteLog(LogLevel.Error, "DecryptEx: " + ex.Message);
                return "";
            }
        }

        public override bool IsPersionalKey()
        {
            return false;
        }

        public override string DecryptDataOnServer(string strData)
        {
            return "";
        }

        public override Dictionary<string,string> T_SignInfo()
        {
            return new Dictionary<string, string>();
        }

        public override string CheckKey()
        {
            return "";
        }

        public override string CheckCert()
        {
            return "";
        }

        public override string GetCertContent(string strBase64,WelveLioType.X509Struct type)
        {
            return "";
        }

        public override int CAType()
        {
            return -1;
        }

        public override WelveLioType.EpCertType CertType()
        {
            return WelveLioType.EpCertType.MPDoubleCert;
        }

        public override bool CheckZBRCerType(string strZBRCerBase64)
        {
            return false;
        }

        public override string GetCertType(byte[] bysCert)
        {
            return "";
        }

        public override string CreateLastTBFileNoEnCryt(string strOrgFilePath, string strTBFilePath, string strCertPath, short nDigest, string TBFileGuid, string FileGLGuid, string strBiaoDuanNo, string strBiaoDuanName, string strVersion,string FileType, string strSoftVersion)
        {
            // CryptType -1 turns encryption off: no session key is made, the files are stored as
            // they are and the caller gets the digests back.
            return CreateTBContainer(strOrgFilePath, strTBFilePath, new[] { strCertPath }, -1, nDigest, "AES", TBHeader(TBFileGuid, FileGLGuid, strBiaoDuanNo, strBiaoDuanName, strVersion, strSoftVersion, FileType));
        }

        public override string GetIssuer()
        {
            return "";
        }

        public override string RenewalKey(int mode,string strJson)
        {
            return "";
        }

        public override bool IsNeedTestDecrypt()
        {
            return true;
        }

        public override string GenRandom_Key(int KeyLen)
        {
            // 62 symbols: the digits, then upper-case, then lower-case letters.
            const string chars = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz";
            // A negative KeyLen is treated as 0 and gives "".
            byte[] random = new byte[Math.Max(KeyLen, 0)];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(random);
            }
            // Each random byte picks a symbol by remainder. Example: byte 200 gives 200 % 62 = 14,
            // which is 'E'.
            return new string(random.Select(b => chars[b % chars.Length]).ToArray());
        }

        public override string SM3Data(string strData)
        {
            // The UTF-8 bytes of the text are hashed, so the same text in another encoding gives
            // another digest.
            return SM3(Encoding.UTF8.GetBytes(strData));
        }

        public override string SM3File(string Fielpath)
        {
            // The whole file is read into memory before hashing.
            return SM3(File.ReadAllBytes(Fielpath));
        }

        public override int SM4EncryptFile(string strData, string inFilepath, string outFilepath)
        {
            // strData is the key text, which Crypt hashes; the output file starts with the 16-byte
            // IV.
            return SM4File(strData, inFilepath, outFilepath, true);
        }

        public override int SM4DecryptFile(string strData, string inFilepath, string outFilepath)
        {
            // Expects the IV-prefixed layout that SM4EncryptFile writes.
            return SM4File(strData, inFilepath, outFilepath, false);
        }

        #region 投标文件
        /// <summary>
        /// The header fields every bid file carries. The last argument of the CreateLastTBFile family is the file
        /// type (doc, wps, pdf ...) that WelveLio's callers pass, in the slot CABase calls strSoftVersionHash.
        /// </summary>
        protected static Dictionary<string, string> TBHeader(string TBFileGuid, string FileGLGuid, string strBiaoDuanNo, string strBiaoDuanName, string strVersion, string strSoftVersion, string strFileType)
        {
            // CreateTBContainer later adds the crypt, algorithm, digest and key fields to this
            // same dictionary.
            return new Dictionary<string, string>
            {
                { "Kind", "TB" }, { "TBFileGuid", TBFileGuid }, { "FileGLGuid", FileGLGuid }, { "BiaoDuanNo", strBiaoDuanNo }, { "BiaoDuanName", strBiaoDuanName },
                { "Version", strVersion }, { "SoftVersion", strSoftVersion }, { "FileType", strFileType }
            };
        }

        /// <summary>
        /// Builds a bid file: the original files (paths joined by GetSeparator) with the header, their digests
        /// (nDigest 0 MD5, 1 SHA1) and, unless intCryptType is -1, the files encrypted (AES, SM4 or 3DES) under a
        /// fresh session key that is wrapped to each certificate (and the password, when given, encrypted under it).
        /// Returns the wrapped keys joined by GetSeparator, in the order of the certificates (for a file that is
        /// not encrypted, its digests), or "" when the file cannot be made.
        /// </summary>
        protected string CreateTBContainer(string orgFiles, string tbFile, IEnumerable<string> certPaths, int intCryptType, int nDigest, string algorithm, Dictionary<string, string> header, string pwd = null)
        {
            try
            {
                // Empty entries are dropped, so "a.doc;;b.doc" yields two files.
                string[] files = orgFiles.Split(new[] { GetSeparator() }, StringSplitOptions.RemoveEmptyEntries);
                // The caller's header dictionary is filled in place, so it holds these fields
                // after the call.
                header["CryptType"] = intCryptType.ToString();
                header["Algorithm"] = intCryptType == -1 ? "None" : algorithm;
                header["DigestMode"] = nDigest.ToString();
                // Digests are taken from the original bytes before encryption, in file order,
                // joined by GetSeparator. OpenTBContainer recomputes the same string after
                // decryption and compares it as a whole, so both order and separator matter.
                // Example: digests h1 and h2 give "h1;h2".
                header["Digest"] = string.Join(GetSeparator(), files.Select(f => ComFunction.HashBytes(File.ReadAllBytes(f), (WelveLioType.EpCreateTBFileHashMode)nDigest)));
                string sk = null;
                if (intCryptType != -1)
                {
                    // A fresh 32-symbol key for each container. Crypt hashes it with SHA-256, so
                    // its text length does not set the cipher key size.
                    sk = GenRandom_Key(32);
                    // Empty certificate paths are skipped, so each non-empty path gives one
                    // wrapped key, in order. One unreadable certificate makes WrapKey throw, and
                    // the whole call returns "".
                    header["Keys"] = string.Join(GetSeparator(), certPaths.Where(c => !string.IsNullOrEmpty(c)).Select(c => WrapKey(sk, c)));
                    if (pwd != null)
                    {
                        // Encrypted with the container's own algorithm under the session key, so
                        // whoever unwraps any of the keys can also read the password.
                        header["Password"] = Convert.ToBase64String(Crypt(algorithm, sk, Encoding.UTF8.GetBytes(pwd), true));
                    }
                }
                // Without a session key the files are stored as they are. With one, each file goes
                // through Crypt separately and so gets its own random IV.
                if (!WriteContainer(tbFile, header, files, sk == null ? null : (Func<byte[], byte[]>)(data => Crypt(algorithm, sk, data, true))))
                {
                    return "";
                }
                // Example: with two certificates the caller gets "wrapA;wrapB"; with intCryptType
                // -1 it gets the digest string instead.
                return sk == null ? header["Digest"] : header["Keys"];
            }
            catch (Exception ex)
            {
                WriteLog(LogLevel.Error, "CreateTBFile " + tbFile + ": " + ex.Message);
                return "";
            }
        }

        /// <summary>
        /// Opens a bid file with one of the session keys (joined by GetSeparator) and writes its files out (the
        /// first to sourceFile, the others to sourceFile.1, .2 ...) only when their digests match the expected
        /// ones: verify (the digests, or a file holding them), else those stored in the file.
        /// </summary>
        protected bool OpenTBContainer(string encFile, string sourceFile, string sks, string verify)
        {
            try
            {
                Dictionary<string, string> header;
                List<byte[]> stored = new List<byte[]>();
                // The whole container is read into memory and the zip closed before anything is
                // decrypted or written.
                using (ZipArchive zip = ZipFile.OpenRead(encFile))
                {
                    // A missing header.json makes GetEntry return null and the Open call throw;
                    // the outer catch turns that into false.
                    using (StreamReader r = new StreamReader(zip.GetEntry("header.json").Open(), Encoding.UTF8))
                    {
                        header = JsonConvert.DeserializeObject<Dictionary<string, string>>(r.ReadToEnd());
                    }
                    // Entries are read as file0, file1 and so on until the first missing index, so
                    // a gap ends the list.
                    for (int i = 0; zip.GetEntry("file" + i) != null; i++)
                    {
                        using (MemoryStream ms = new MemoryStream())
                        using (Stream entry = zip.GetEntry("file" + i).Open())
                        {
                            entry.CopyTo(ms);
                            stored.Add(ms.ToArray());
                        }
                    }
                }
                // Worked: an empty verify uses the stored Digest, a verify naming an existing file
                // uses that file's trimmed text, and any other verify text is itself the expected
                // digest string.
                string expected = string.IsNullOrEmpty(verify) ? header["Digest"] : File.Exists(verify) ? File.ReadAllText(verify).Trim() : verify;
                string algorithm = header["Algorithm"];
                // An unencrypted container is tried once, with an empty key. Otherwise every key
                // in sks is tried in order, empty pieces included because StringSplitOptions.None
                // keeps them. A null sks becomes one empty key.
                foreach (string sk in algorithm == "None" ? new[] { "" } : (sks ?? "").Split(new[] { GetSeparator() }, StringSplitOptions.None))
                {
                    List<byte[]> plain;
                    try
                    {
                        // With a wrong key, CBC decryption usually fails its padding check and
                        // throws, which moves on to the next key.
                        plain = stored.Select(data => algorithm == "None" ? data : Crypt(algorithm, sk, data, false)).ToList();
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                    // A wrong key whose padding happens to pass still gives different digests, so
                    // the comparison, not the decryption alone, decides which key is right. The
                    // hash mode is the one the container recorded.
                    if (string.Join(GetSeparator(), plain.Select(data => ComFunction.HashBytes(data, (WelveLioType.EpCreateTBFileHashMode)int.Parse(header["DigestMode"])))) == expected)
                    {
                        // Files are written only after every file has decrypted and matched, so a
                        // failed open leaves no output.
                        for (int i = 0; i < plain.Count; i++)
                        {
                            File.WriteAllBytes(i == 0 ? sourceFile : sourceFile + "." + i, plain[i]);
                        }
                        return true;
                    }
                }
                // Reached when no key gave the expected digests.
                WriteLog(LogLevel.Error, "DecryptFile " + encFile + ": wrong key or changed file");
                return false;
            }
            catch (Exception ex)
            {
                WriteLog(LogLevel.Error, "DecryptFile " + encFile + ": " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// The session key encrypted to the certificate file: SM2 for an SM2 certificate, else RSA PKCS#1; Base64.
        /// </summary>
        protected static string WrapKey(string sk, string certPath)
        {
            byte[] certBytes = File.ReadAllBytes(certPath);
            byte[] data = Encoding.UTF8.GetBytes(sk);
            // Any certificate whose public key is an elliptic-curve key takes the SM2 path. The
            // engine gets a fresh SecureRandom, so wrapping the same key twice gives different
            // output.
            ECPublicKeyParameters sm2 = new X509CertificateParser().ReadCertificate(certBytes).GetPublicKey() as ECPublicKeyParameters;
            if (sm2 != null)
            {
                SM2Engine engine = new SM2Engine();
                engine.Init(true, new ParametersWithRandom(sm2, new SecureRandom()));
                return Convert.ToBase64String(engine.ProcessBlock(data, 0, data.Length));
            }
            // Other keys go to ComFunction.EncryptToCert. Its failure is rethrown as a
            // CryptographicException with its message, so the catch blocks in CreateTBContainer
            // and GetEncryptSK handle both paths alike.
            RtnMsg msg = ComFunction.EncryptToCert(certBytes, data);
            if (!msg.IsGood)
            {
                throw new CryptographicException(msg.RtnContent);
            }
            return msg.RtnContent;
        }

        /// <summary>
        /// CBC with PKCS#7 padding under the first bytes of SHA-256(key) (AES-256, SM4 or 3DES); the cipher is
        /// the IV followed by the encrypted data.
        /// </summary>
        protected static byte[] Crypt(string algorithm, string key, byte[] data, bool encrypt)
        {
            byte[] hash;
            using (SHA256 sha = SHA256.Create())
            {
                // Key text of any length becomes a 32-byte SHA-256 hash. SM4 uses its first 16
                // bytes, AES all 32 and 3DES the first 24.
                hash = sha.ComputeHash(Encoding.UTF8.GetBytes(key));
            }
            if (algorithm == "SM4")
            {
                PaddedBufferedBlockCipher sm4 = new PaddedBufferedBlockCipher(new CbcBlockCipher(new SM4Engine()), new Pkcs7Padding());
                // Encryption draws a random 16-byte IV; decryption takes the first 16 bytes of the
                // input as the IV.
                byte[] iv = encrypt ? new SecureRandom().GenerateSeed(16) : data.Take(16).ToArray();
                sm4.Init(encrypt, new ParametersWithIV(new KeyParameter(hash, 0, 16), iv));
                // Worked: 20 plain bytes pad to 32, so the SM4 output is 16 + 32 = 48 bytes.
                byte[] result = encrypt ? sm4.DoFinal(data) : sm4.DoFinal(data, 16, data.Length - 16);
                return encrypt ? iv.Concat(result).ToArray() : result;
            }
            // Any name other than "SM4" or "3DES" selects AES.
            using (SymmetricAlgorithm alg = algorithm == "3DES" ? (SymmetricAlgorithm)TripleDES.Create() : Aes.Create())
            {
                // With the default key sizes, AES takes 32 bytes of the hash and TripleDES 24.
                alg.Key = hash.Take(alg.KeySize / 8).ToArray();
                int ivLength = alg.BlockSize / 8;
                if (encrypt)
                {
                    // The IV the algorithm object generated is written before the cipher text.
                    // Worked: 20 plain bytes give 16 + 32 = 48 bytes under AES and 8 + 24 = 32
                    // under 3DES.
                    return alg.IV.Concat(alg.CreateEncryptor().TransformFinalBlock(data, 0, data.Length)).ToArray();
                }
                // Input shorter than the IV, or not a whole number of blocks after it, makes the
                // transform throw; the callers catch that.
                alg.IV = data.Take(ivLength).ToArray();
                return alg.CreateDecryptor().TransformFinalBlock(data, ivLength, data.Length - ivLength);
            }
        }

        private int SM4File(string key, string inFilepath, string outFilepath, bool encrypt)
        {
            try
            {
                // Reads the whole input into memory and overwrites any existing output file.
                File.WriteAllBytes(outFilepath, Crypt("SM4", key, File.ReadAllBytes(inFilepath), encrypt));
                // 1 for success; any failure is logged and gives -1.
                return 1;
            }
            catch (Exception ex)
            {
                WriteLog(LogLevel.Error, "SM4 " + inFilepath + ": " + ex.Message);
                return -1;
            }
        }

        private static string SM3(byte[] data)
        {
            SM3Digest sm3 = new SM3Digest();
            sm3.BlockUpdate(data, 0, data.Length);
            byte[] hash = new byte[sm3.GetDigestSize()];
            // DoFinal writes the 32-byte SM3 digest and resets the engine before the bytes go to
            // ComFunction.ToHex.
            sm3.DoFinal(hash, 0);
            return ComFunction.ToHex(hash);
        }
        #endregion

        /// <summary>
        /// The random seed of this machine key, made once and kept in the common application data folder.
        /// </summary>
        private static string MachineSeed()
        {
            // A machine-wide folder, so every user account on the machine sees the same seed.
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "NorvoBex", "machine.seed");
            // Created on first use as a new GUID in 32-hex-digit form. It persists, so the machine
            // key stays stable until the file is removed.
            if (!File.Exists(path))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, Guid.NewGuid().ToString("N"));
            }
            // Trimmed so that added line endings do not change the key.
            return File.ReadAllText(path).Trim();
        }

        /// <summary>
        /// Writes the bid-file container: a zip with the header fields as header.json and the files, in order,
        /// as file0, file1, ... (each passed through transform when one is given). False when a file cannot be
        /// read or the container cannot be written.
        /// </summary>
        protected bool WriteContainer(string path, Dictionary<string, string> header, IList<string> files, Func<byte[], byte[]> transform = null)
        {
            try
            {
                // File.Create truncates any existing file at path.
                using (FileStream fs = File.Create(path))
                using (ZipArchive zip = new ZipArchive(fs, ZipArchiveMode.Create))
                {
                    // header.json is written as UTF-8 without a BOM; OpenTBContainer reads it back
                    // with a UTF-8 reader.
                    using (StreamWriter w = new StreamWriter(zip.CreateEntry("header.json").Open(), new UTF8Encoding(false)))
                    {
                        w.Write(JsonConvert.SerializeObject(header));
                    }
                    for (int i = 0; i < files.Count; i++)
                    {
                        byte[] data = File.ReadAllBytes(files[i]);
                        // The transform runs per file, so each encrypted entry can be decrypted on
                        // its own.
                        data = transform == null ? data : transform(data);
                        using (Stream entry = zip.CreateEntry("file" + i).Open())
                        {
                            entry.Write(data, 0, data.Length);
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                WriteLog(LogLevel.Error, "WriteContainer " + path + ": " + ex.Message);
                // A half-written zip is removed, so a failed call leaves no container at path.
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
                return false;
            }
        }

        /// <summary>
        /// A certificate given as text: PEM, or the Base64 of its DER, which Windows reads as text and Mono
        /// does not.
        /// </summary>
        protected static X509Certificate2 CertFromText(string text)
        {
            // Only leading whitespace is ignored for the PEM test, and the PEM text is passed
            // whole. Any other text must be Base64.
            return text.TrimStart().StartsWith("-----") ? new X509Certificate2(Encoding.UTF8.GetBytes(text)) : new X509Certificate2(Convert.FromBase64String(text));
        }

        protected static RtnMsg NoDevice()
        {
            // The shared error for members with no device behind them.
            return RtnMsg.Error(ErrorCodes.GeneralFailure, "no device");
        }
    }
}
