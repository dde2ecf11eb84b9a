/*
 * Acts as a certificate-client CA provider. It reads the current certificate text and parses its
 * subject to get a unit name and to tell unit keys from personal keys. It runs an encryption step
 * through a COM object created from a CLSID, and builds client script lines for a page.
 * GetCertUnitName and IsPersionalKey share the cached certificate field: GetCertUnitName always
 * reloads it, while IsPersionalKey loads it only while it is still null. Most text values come
 * from ResourceStrings.StringLookup, and failures in the COM call and the key check are logged
 * instead of thrown.
 */
using NorvoBex;
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Management;
using System.Text;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;

namespace App.Certificates
{
    class CertificateUnitProvider : CertificateClient.CaProviderBase
    {
        /// <summary>
        /// Cached parsed certificate shared by GetCertUnitName and IsPersionalKey; it stays null
        /// until one of them loads it.
        /// </summary>
        private X509Certificate2 certificate = null;

        #region ******************************************************基本操作
        /// <summary>
        /// CA类型
        /// </summary>
        /// <returns></returns>
        public override int CAType()
        {
            return 195;
        }

        /// <summary>
        /// 获取证书单位，用于岗位绑定
        /// </summary>
        /// <returns></returns>
        public override string GetCertUnitName()
        {
            string sCert = GetCertConext();
            string unitName = "";
            // Reparses the certificate on every call and overwrites the cached field, so a later
            // IsPersionalKey call sees this certificate.
            certificate = CertFromText(sCert);
            string Subject = certificate.Subject;
            // The subject is lowercased only for this test; the index searches below run on the
            // original casing. The two looked-up markers choose which prefix is searched for and
            // whether the value starts two or three characters past the match.
            if (Subject.ToLower().Contains(ResourceStrings.StringLookup.Get(3172920)) || Subject.ToLower().Contains(ResourceStrings.StringLookup.Get(3172928)))
            {
                string aStr = Subject;
                int ouPos = aStr.IndexOf(ResourceStrings.StringLookup.Get(416754));
                // Example: with the prefix at index 10 and the next comma at 25, the value is
                // Substring(12, 13), characters 12 through 24; with no comma, the value runs to
                // the end of the subject.
                int commaPos = aStr.IndexOf(',', ouPos);//返回第一次出现在字符串中的位置//如果没找到，返回-1
                if (commaPos == -1)
                {
                    unitName = aStr.Substring(ouPos + 2, aStr.Length - ouPos - 2);
                }
                else
                {
                    unitName = aStr.Substring(ouPos + 2, commaPos - ouPos - 2);
                }
            }
            else
            {
                string aStr = Subject;
                int ouPos = aStr.IndexOf(ResourceStrings.StringLookup.Get(636426));
                // Math.Max keeps the comma search start at zero or above when the prefix is not
                // found.
                int commaPos = aStr.IndexOf(',', Math.Max(ouPos, 0));//返回第一次出现在字符串中的位置//如果没找到，返回-1
                if (commaPos == -1)
                {
                    unitName = aStr.Substring(ouPos + 3, aStr.Length - ouPos - 3);
                }
                else
                {
                    unitName = aStr.Substring(ouPos + 3, commaPos - ouPos - 3);
                }
            }

            return unitName;
        }


        public override string GetEncryptSK(string input, string path)
        {
            string iv = ResourceStrings.StringLookup.Get(2509406);
            string alg = ResourceStrings.StringLookup.Get(69870);
            string key = ResourceStrings.StringLookup.Get(2488708);
            string mode = ResourceStrings.StringLookup.Get(69870);
            string remark = "";
            string outPut1 = "";
            // A missing file returns an empty string without logging or creating the COM object.
            if (File.Exists(path))
            {
                ShowLog(ResourceStrings.StringLookup.Get(3172938));
                try
                {
                    //加密机操作
                    var netObj = Activator.CreateInstance(NorvoBex.ComFunction.GetTypeFromCLSID(new Guid(ResourceStrings.StringLookup.Get(488576))));
                    // The late-bound object is called first with the iv value, before the
                    // encryption call that receives the algorithm, key and mode values.
                    netObj.GetType().InvokeMember(ResourceStrings.StringLookup.Get(488708),
                        BindingFlags.InvokeMethod, null, netObj,
                        new object[] { iv });

                    //读取内容
                    string seedData = File.ReadAllText(path).Replace(ResourceStrings.StringLookup.Get(84280), "").Replace(ResourceStrings.StringLookup.Get(84338), ""); //去掉开始和结束
                    seedData = seedData.Replace(ResourceStrings.StringLookup.Get(81686), "");
                    seedData = seedData.Replace(ResourceStrings.StringLookup.Get(81692), ""); //去掉换行符号
                    // Arguments are passed in the order seed, input, algorithm, key, remark
                    // (empty), mode. The result goes through ToString, so a null return would
                    // throw and be caught below.
                    outPut1 = netObj.GetType().InvokeMember(ResourceStrings.StringLookup.Get(2488786),
                        BindingFlags.InvokeMethod, null, netObj,
                        new object[] { seedData, input, alg, key, remark, mode }).ToString();
                }
                catch (Exception ex)
                {
                    // Any exception, including a COM invocation failure, is logged with its
                    // message and stack trace, and the method then returns an empty string.
                    WriteLog(CABase.LogLevel.Error, ResourceStrings.StringLookup.Get(3172970) + ex.Message + Environment.NewLine + ResourceStrings.StringLookup.Get(3173004) + ex.StackTrace);
                    outPut1 = "";
                }
            }
            else
            {
                return "";
            }

            return outPut1;
        }


        public override string GetDecryptSK(string encryPass)
        {
            return "";
        }

        public override string ZhengShuType()
        {
            return ResourceStrings.StringLookup.Get(69864);
        }
        #endregion 基本操作

        #region 客户端控件 
        public override StringBuilder EpClientJS()
        {

            StringBuilder sb = new StringBuilder();
            //mainServer
            string mainServer = ConfigurationManager.AppSettings[ResourceStrings.StringLookup.Get(12620)];
            if (string.IsNullOrEmpty(mainServer))
            {
                mainServer = ResourceStrings.StringLookup.Get(12644);
            }
            string unitid = "";
            if (ExtInfo != null)
            {
                // Keys are matched by exact string equality; keys that match none of the looked-up
                // names are ignored.
                foreach (string key in ExtInfo.Keys)
                {
                    if (key == ResourceStrings.StringLookup.Get(96180))
                    {
                        unitid = ExtInfo[key].ToString();
                    }
                    else if (key == ResourceStrings.StringLookup.Get(96212))
                    {
                        ExtInfo[key].ToString();
                    }
                    else if (key == ResourceStrings.StringLookup.Get(96228))
                    {
                        mainServer = ExtInfo[key].ToString();
                    }
                }
            }
            // With a custom layout nothing is appended and an empty builder is returned. Otherwise
            // four lines are emitted, and the second embeds the unit id once and the server
            // address twice.
            if (!UseCustomLayOut)
            {
                sb.AppendLine(ResourceStrings.StringLookup.Get(12668));
                sb.AppendLine(ResourceStrings.StringLookup.Get(2830820) + unitid + ResourceStrings.StringLookup.Get(2831118) + mainServer + ResourceStrings.StringLookup.Get(2831152) + mainServer + ResourceStrings.StringLookup.Get(3173032));
                sb.AppendLine(ResourceStrings.StringLookup.Get(178612));
                sb.AppendLine(ResourceStrings.StringLookup.Get(211512));
            }

            return sb;
        }

        public override StringBuilder EpClientObj()
        {
            StringBuilder sb = new StringBuilder();

            // Always returns an empty builder, so this provider adds no object markup.
            return sb;
        }
        #endregion 客户端控件 

        public override bool IsPersionalKey()
        {
            try
            {
                // Reuses the certificate cached by GetCertUnitName when one is present.
                if (certificate == null)
                {
                    string sCert = GetCertConext();
                    certificate = CertFromText(sCert);
                }

                string Subject = certificate.Subject;
                // Uses the same subject markers as GetCertUnitName: a match means a unit key and
                // returns false, and no match returns true.
                if (Subject.ToLower().Contains(ResourceStrings.StringLookup.Get(3172920)) || Subject.ToLower().Contains(ResourceStrings.StringLookup.Get(3172928)))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                // Any failure in loading or parsing the certificate is logged and reported as not
                // personal.
                WriteLog(CABase.LogLevel.Error, ResourceStrings.StringLookup.Get(3199098) + ex.Message + Environment.NewLine + ResourceStrings.StringLookup.Get(3173004) + ex.StackTrace);
                return false;
            }
        }
    }
}
