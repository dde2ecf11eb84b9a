using NorvoBex;
using NorvoBex.TBFile;
using System;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace CaAbstractions
{
    /// <summary>
    /// Shared base of the CA adapters: every CABase member as an override. Device members give the answer
    /// CABase names for a missing key (-1, "" or false); the shared services are written here once for all
    /// adapters.
    /// </summary>
    public abstract class CaProviderBase : CABase
    {
        protected string _Recode;
        protected string _ErrorCode;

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

        public override string[] GetProgID()
        {
            return new string[0];
        }

        public override int CAInit(int CAType)
        {
            return -1;
        }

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
            return "";
        }

        public override string GetHardDiskID()
        {
            return "";
        }

        public override string GetCPUID()
        {
            return "";
        }

        public override string GetCurrentMachineKey()
        {
            return "";
        }

        public override string GetCurrentMachineKeyExt()
        {
            return "";
        }

        public override string GetCurrentMachineKeyAll()
        {
            return "";
        }

        public override string GetMotherBoardSerialNumber()
        {
            return "";
        }

        public override string GetBiosID()
        {
            return "";
        }

        public override string GetPin()
        {
            return "";
        }

        public override void SetPin(string pwd, string pinflag)
        {
        }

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
            return "";
        }

        public override string SignFile(string strFileName, WelveLioType.EpCreateTBFileHashMode nDigest)
        {
            return "";
        }

        public override string FileVerify(string strFileName, string strCer, string StrDs, short nDigest, string strAddress, short intPort, short intSerVerify)
        {
            return "";
        }

        public override RtnMsg ProcessTBFileRequest(TBFileCAContext request)
        {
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

        public override string GetSeparatorC()
        {
            return "";
        }

        public override string GetSeparator()
        {
            return "";
        }

        public override RtnMsg CreateTBFile(Dictionary<string, string> dicParam)
        {
            return NoDevice();
        }

        public override RtnMsg CreateZBFile(Dictionary<string, string> dicParam)
        {
            return NoDevice();
        }

        public override string CreateLastTBFileExt(string strOrgFilePaths, int OrgFileCount, string strTBFilePath, string strZBDLCertPath, string strTRBCertsPath, string strZBBCertPath, int ZBBCertsCount, int intCryptType, int nDigest, string TBFileGuid, string FileGLGuid, string strBiaoDuanNo, string strBiaoDuanName, string strVersion, string strSoftVersion)
        {
            return "";
        }

        public override string CreateLastTBFile(string strOrgFilePath, string strTBFilePath, string strCertPath, int intCryptType, short nDigest, string TBFileGuid, string FileGLGuid,string strBiaoDuanNo, string strBiaoDuanName, string strVersion, string strSoftVersion,string strSoftVersionHash)
        {
            return "";
        }

        public override string CreateLastTBFileJSZX(string strOrgFilePath, string strTBFilePath, string strCertPath,string strZXCertPath, int intCryptType, short nDigest, string TBFileGuid, string FileGLGuid, string strBiaoDuanNo, string strBiaoDuanName, string strVersion, string strSoftVersion,string strSoftVersionHash)
        {
            return "";
        }

        public override string CreateLastTBFileZJS(string strOrgFilePath, string strTBFilePath, string strCertPath, string strZJSCertPath,int intCryptType, short nDigest, string TBFileGuid, string FileGLGuid, string strBiaoDuanNo, string strBiaoDuanName, string strVersion, string strSoftVersion, string strSoftVersionHash)
        {
            return "";
        }

        public override string CreateLastTBFileZJS(string strOrgFilePath, int OrgFileCountstring, string strTBFilePath, string strCertPath, string strZJSCertPath, int intCryptType, short nDigest, string TBFileGuid, string FileGLGuid, string strBiaoDuanNo, string strBiaoDuanName, string strVersion, string strSoftVersion, string strSoftVersionHash)
        {
            return "";
        }

        public override string CreateLastTBFile(string strOrgFilePath, int OrgFileCountstring, string strTBFilePath, string strCertPath, int intCryptType, short nDigest, string TBFileGuid, string FileGLGuid, string strBiaoDuanNo, string strBiaoDuanName, string strVersion, string strSoftVersion, string strSoftVersionHash)
        {
            return "";
        }

        public override string CreateLastTBFileMore(string strOrgFilePath, string strTBFilePath, string strCertPath, int intCryptType, short nDigest, string TBFileGuid, string FileGLGuid, string strBiaoDuanNo, string strBiaoDuanName, string strVersion, string strSoftVersion, string strSoftVersionHash, string strPMName)
        {
            return "";
        }

        public override string CreateLastTBFile_NJSL(string strOrgFilePath, string strTBFilePath, string strCertPath, int intCryptType, short nDigest, string TBFileGuid, string FileGLGuid, string strBiaoDuanNo, string strBiaoDuanName, string strVersion, string strSoftVersion, string strFileType,string strPMName)
        {
            return "";
        }

        public override string CreateLastTBFile_SM2(string strOrgFilePath, string strTBFilePath, string strCertPath, int intCryptType, short nDigest, string TBFileGuid, string FileGLGuid, string strBiaoDuanNo, string strBiaoDuanName, string strVersion, string strSoftVersion,string strSoftVersionHash)
        {
            return "";
        }

        public override string CreateLastTBFile_SM2(string strOrgFilePath, int OrgFileCountstring, string strTBFilePath, string strCertPath, int intCryptType, short nDigest, string TBFileGuid, string FileGLGuid, string strBiaoDuanNo, string strBiaoDuanName, string strVersion, string strSoftVersion, string strSoftVersionHash)
        {
            return "";
        }

        public override string CreateLastTBFile_Old(string strOrgFilePath, string strTBFilePath, string strCertPath, int intCryptType, short nDigest, string TBFileGuid, string FileGLGuid, string strBiaoDuanNo, string strBiaoDuanName, string strVersion, string strSoftVersion,string strSoftVersionHash)
        {
            return "";
        }

        public override string CreateLastTBFile_3DES(string strOrgFilePath, string strTBFilePath, string strCertPath, int intCryptType, short nDigest, string TBFileGuid, string FileGLGuid, string strBiaoDuanNo, string strBiaoDuanName, string strVersion, string strSoftVersion, string strSoftVersionHash)
        {
            return "";
        }

        public override string CreateLastTBFile_3DES(string strOrgFilePath, int OrgFileCountstring, string strTBFilePath, string strCertPath, int intCryptType, short nDigest, string TBFileGuid, string FileGLGuid, string strBiaoDuanNo, string strBiaoDuanName, string strVersion, string strSoftVersion, string strSoftVersionHash)
        {
            return "";
        }

        public override string CreateLastTBFile_HB(string strOrgFilePath, string strTBFilePath, string strPwd, string strCertPath, int intCryptType, short nDigest, string TBFileGuid, string FileGLGuid, string strBiaoDuanNo, string strBiaoDuanName, string strVersion, string strSoftVersion, string strSoftVersionHash)
        {
            return "";
        }

        public override string CreateLastTBFile_HB(string strOrgFilePath, int OrgFileCountstring, string strTBFilePath, string strPwd, string strCertPath, int intCryptType, short nDigest, string TBFileGuid, string FileGLGuid, string strBiaoDuanNo, string strBiaoDuanName, string strVersion, string strSoftVersion, string strSoftVersionHash)
        {
            return "";
        }

        public override string DecryptFile(string strEncName, string strSourceFile, string strSK, WelveLioType.EpCreateTBFileAlgorithm Algorithm, int iTechOrEconFlag, int iTotalFileCount, string strMajorVersion = "3", WelveLioType.EpCreateTBFileOrgFileType orgFileType = WelveLioType.EpCreateTBFileOrgFileType.OrgFile, long iStartPos = 0)
        {
            return "";
        }

        public override bool DecryptFile(string strEncName, string strSourceFile, string strSK, string strVerify)
        {
            return false;
        }

        internal override bool DecryptFile(string strEncName, string strSourceFile, string strSK, string strVerify, int iTechOrEconFlag)
        {
            return false;
        }

        public override bool DecryptFileEx(string strEncFiles, string strSourceFile, string strSKs, int SrcFileCount, string strVerify)
        {
            return false;
        }

        public override string GetEncryptSK(string strData, string strCertPath)
        {
            return "";
        }

        public override string GetDecryptSK(string strData)
        {
            return "";
        }

        public override string EncryptStr(string Mac, string Pwd)
        {
            return "";
        }

        public override string EncryptStr(string Mac, string Pwd, System.Text.Encoding encoding)
        {
            return "";
        }

        public override string DecryptEx(string MacCry, System.Text.StringBuilder strOut)
        {
            return "";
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
            return "";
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
            return "";
        }

        public override string SM3Data(string strData)
        {
            return "";
        }

        public override string SM3File(string Fielpath)
        {
            return "";
        }

        public override int SM4EncryptFile(string strData, string inFilepath, string outFilepath)
        {
            return -1;
        }

        public override int SM4DecryptFile(string strData, string inFilepath, string outFilepath)
        {
            return -1;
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
                using (FileStream fs = File.Create(path))
                using (ZipArchive zip = new ZipArchive(fs, ZipArchiveMode.Create))
                {
                    using (StreamWriter w = new StreamWriter(zip.CreateEntry("header.json").Open(), new UTF8Encoding(false)))
                    {
                        w.Write(JsonConvert.SerializeObject(header));
                    }
                    for (int i = 0; i < files.Count; i++)
                    {
                        byte[] data = File.ReadAllBytes(files[i]);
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
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
                return false;
            }
        }

        protected static RtnMsg NoDevice()
        {
            return RtnMsg.Error(ErrorCodes.GeneralFailure, "no device");
        }
    }
}
