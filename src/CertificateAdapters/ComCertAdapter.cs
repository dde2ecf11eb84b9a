/*
 * Adapts a COM certificate component, created from a CLSID, to the CaProviderBase contract by
 * calling its methods late-bound through InvokeMember on one shared instance held in g_obj. The
 * certificate queries first run ReadSignCertificate, which parses the component's listing into
 * SealData. They then run LoadCertContext, which turns SealData into EncryptCert, and ask the
 * component for one numbered field of EncryptCert. SealData, EncryptCert and SN are instance
 * fields that those loaders overwrite, so every later call sees the most recent read. Server-side
 * verification instead loads a separate .NET assembly from disk and invokes a method on it by
 * reflection. Most failures are logged and turned into 0, an empty string or a fixed looked-up
 * result.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Diagnostics;
using System.Collections.Generic;
using System.Web;
using System.IO;
using System.Windows.Forms;

using NorvoBex;

namespace CertificateAdapters
{
    /// <summary>
    /// Each adapter object holds its own COM instance. CAInit or the first ReadSignCertificate must
    /// create it before SignData, DataVerify, GetEncryptSK or CheckUserPin, which use g_obj
    /// directly.
    /// </summary>
    class ComCertAdapter : CaAbstractions.CaProviderBase
    {
        /// <summary>
        /// GetProgID returns this array as it is; both entries are empty strings.
        /// </summary>
        string[] _ProgID = { "", "" };
        Assembly assembly = null;
        /// <summary>
        /// Holds the value parsed from the last listing entry by ReadSignCertificate and is passed
        /// as the first argument to most component calls. CAClose does not reset it, so it keeps
        /// its last value.
        /// </summary>
        private string SealData = "";
        /// <summary>
        /// Holds the component's result for SealData, set by LoadCertContext; the GetCert* queries
        /// pass it back together with a field number.
        /// </summary>
        private string EncryptCert = "";
        /// <summary>
        /// Holds the result of the call in LoadEncryptCertificate; GetCertEncrypt returns it, and
        /// GetEncryptSK uses it when no certificate file exists.
        /// </summary>
        private string SN = "";
        /// <summary>
        /// The late-bound COM instance. CAInit, ReadSignCertificate and CAClose replace or clear
        /// it, while the other methods only read it.
        /// </summary>
        private object g_obj;
        private Type comType;

        public override int CAType()
        {
            return 335;
        }

        public override string[] GetProgID()
        {
            return _ProgID;
        }

        /// <summary>
        /// Returns 1 once the COM instance exists, and 0 after logging any failure.
        /// </summary>
        public override int CAInit(int iCAIndex)
        {
            try
            {
                // The CLSID text comes from the resource lookup. new Guid throws FormatException
                // if that text is not GUID-shaped, and the catch turns this into a logged 0.
                comType = NorvoBex.ComFunction.GetTypeFromCLSID(new Guid(ResourceStrings.StringLookup.R8Cb3r2Forv(584920)));
                g_obj = Activator.CreateInstance(comType);

                return 1;
            }
            catch (Exception exception)
            {
                ShowLog(ResourceStrings.StringLookup.R8Cb3r2Forv(3514588) + exception.Message
                    + Environment.NewLine + ResourceStrings.StringLookup.R8Cb3r2Forv(3514624) + exception.StackTrace);
                return 0;
            }
        }

        /// <summary>
        /// Drops the COM reference and the cached results, so the next ReadSignCertificate creates
        /// a fresh instance.
        /// </summary>
        public override void CAClose()
        {
            g_obj = null;
            EncryptCert = "";
            SN = "";
            comType = null;
        }


        /// <summary>
        /// Asks the component for a delimited listing of entries and keeps only the value part of
        /// the last entry that is followed by a delimiter. It stores that value in SealData and
        /// returns it.
        /// </summary>
        public string ReadSignCertificate()
        {
            if (g_obj == null)
            {
                // This lazy creation lets methods that begin with ReadSignCertificate work without
                // CAInit and after CAClose.
                comType = NorvoBex.ComFunction.GetTypeFromCLSID(new Guid(ResourceStrings.StringLookup.R8Cb3r2Forv(584920)));
                g_obj = Activator.CreateInstance(comType);
            }
            // The listing arrives as one string; ToString throws if the call returns null.
            string val = g_obj.GetType().InvokeMember(ResourceStrings.StringLookup.R8Cb3r2Forv(79620),
                BindingFlags.InvokeMethod, null, g_obj, new object[0]).ToString();

            // Each pass cuts one entry off the front of val. With two delimited entries the loop
            // runs twice, and SealData ends holding the second entry's value.
            while (true)
            {
                int delimiterIndex = val.IndexOf(ResourceStrings.StringLookup.R8Cb3r2Forv(585088));
                // IndexOf returns -1 when the delimiter is absent and 0 when val starts with it,
                // and both cases end the loop. Text after the last delimiter is never parsed, and
                // if no entry is parsed SealData keeps its earlier value.
                if (delimiterIndex <= 0)
                {
                    break;
                }

                string entry = val.Substring(0, delimiterIndex);
                // An entry without the separator makes IndexOf return -1, and Substring then
                // throws ArgumentOutOfRangeException to the caller.
                string entryName = entry.Substring(0, entry.IndexOf(ResourceStrings.StringLookup.R8Cb3r2Forv(585098)));
                // The value starts two characters past the start of the separator and runs to the
                // end of the entry.
                int position = entry.IndexOf(ResourceStrings.StringLookup.R8Cb3r2Forv(585098)) + 2;
                SealData = entry.Substring(position, entry.Length - position);
                position = val.Length;
                // The code skips three characters from the delimiter position. For a val of length
                // 20 with the delimiter at index 7, next is 10 and val becomes the 10 characters
                // at indices 10 to 19.
                int next = delimiterIndex + 3;
                val = val.Substring(next, position - next);
            }

            return SealData;
        }

        /// <summary>
        /// Refreshes SealData, then stores the component's result for it in EncryptCert. Exceptions
        /// propagate to the calling GetCert* method, which logs them.
        /// </summary>
        public void LoadCertContext()
        {
            ReadSignCertificate();
            EncryptCert = g_obj.GetType().InvokeMember(ResourceStrings.StringLookup.R8Cb3r2Forv(79256),
                BindingFlags.InvokeMethod, null, g_obj, new object[]
                {
                    SealData
                }).ToString();
        }

        /// <summary>
        /// Refreshes SealData, then stores a different component result for it in SN. Both callers,
        /// GetCertEncrypt and GetEncryptSK's fallback branch, catch its exceptions.
        /// </summary>
        public void LoadEncryptCertificate()
        {
            ReadSignCertificate();
            SN = g_obj.GetType().InvokeMember(ResourceStrings.StringLookup.R8Cb3r2Forv(79200),
                BindingFlags.InvokeMethod, null, g_obj, new object[]
                {
                    SealData
                }).ToString();
        }

        /// <summary>
        /// Returns 1 once LoadCertContext succeeds, and 0 after logging any failure.
        /// </summary>
        public override int CertInit(int Certtype,string SealType,string strTSA)
        {
            try
            {
                LoadCertContext();
                return 1;
            }
            catch (Exception exception)
            {
                ShowLog(ResourceStrings.StringLookup.R8Cb3r2Forv(3514656) + exception.Message
                    + Environment.NewLine + ResourceStrings.StringLookup.R8Cb3r2Forv(3514624) + exception.StackTrace);
                return 0;
            }
        }


        /// <summary>
        /// Reloads the context on every call and passes EncryptCert with the number 2 to the
        /// component's field query. Any failure yields an empty string.
        /// </summary>
        public override string GetCertSN()
        {
            try
            {
                LoadCertContext();
                
                return g_obj.GetType().InvokeMember(ResourceStrings.StringLookup.R8Cb3r2Forv(79326),
                    BindingFlags.InvokeMethod, null, g_obj, new object[]
                    {
                        EncryptCert,
                        2
                    }).ToString();
            }
            catch (Exception exception)
            {
                ShowLog(ResourceStrings.StringLookup.R8Cb3r2Forv(3514692) + exception.Message
                    + Environment.NewLine + ResourceStrings.StringLookup.R8Cb3r2Forv(3514624) + exception.StackTrace);
                return "";
            }
        }

        /// <summary>
        /// Gets the unit name with field number 17 and may shorten it according to the check below.
        /// </summary>
        public override string GetCertUnitName()
        {
            string unitName;
            try
            {
                LoadCertContext();
                unitName = g_obj.GetType().InvokeMember(ResourceStrings.StringLookup.R8Cb3r2Forv(79326),
                    BindingFlags.InvokeMethod, null, g_obj, new object[]
                    {
                        EncryptCert,
                        17
                    }).ToString();

                // The last six characters are trimmed only when both tests hold: the uppercased
                // result for field 34 (the value GetCertDN returns) contains the looked-up marker,
                // and the looked-up pattern matches the name, ignoring case. A 10-character name
                // then keeps its first 4 characters.
                if ((g_obj.GetType().InvokeMember(ResourceStrings.StringLookup.R8Cb3r2Forv(79326),
                                BindingFlags.InvokeMethod, null, g_obj, new object[]
                                {
                            EncryptCert,
                            34
                                }).ToString().ToUpper().Contains(ResourceStrings.StringLookup.R8Cb3r2Forv(3514732))) 
                                && new Regex(ResourceStrings.StringLookup.R8Cb3r2Forv(1753972), RegexOptions.IgnoreCase| RegexOptions.Compiled).Matches(unitName).Count > 0)
                {
                    // A name shorter than six characters makes Substring throw here, and the
                    // method then returns an empty string.
                    unitName = unitName.Substring(0, unitName.Length - 6);
                }
            }
            catch (Exception exception)
            {
                ShowLog(ResourceStrings.StringLookup.R8Cb3r2Forv(3514746) + exception.Message
                    + Environment.NewLine + ResourceStrings.StringLookup.R8Cb3r2Forv(3514624) + exception.StackTrace);
                return "";
            }

            return unitName;
        }

        /// <summary>
        /// Reads field 12 and reformats it by position.
        /// </summary>
        public override string GetCertValidDate()
        {
            try
            {
                LoadCertContext();
                string val = g_obj.GetType().InvokeMember(ResourceStrings.StringLookup.R8Cb3r2Forv(79326),
                    BindingFlags.InvokeMethod, null, g_obj, new object[]
                    {
                        EncryptCert,
                        12
                    }).ToString();

                // The value needs at least 14 characters; a shorter one throws, and the method
                // returns an empty string. For 12345678901234 the result is 1234, 56, 78, 90, 12
                // and 34, with separator A after 1234 and 56, separator B after 78, and separator
                // C after 90 and 12. Characters past the fourteenth are dropped.
                return val.Substring(0, 4) + ResourceStrings.StringLookup.R8Cb3r2Forv(68832) + val.Substring(4, 2) + ResourceStrings.StringLookup.R8Cb3r2Forv(68832) + val.Substring(6, 2) + ResourceStrings.StringLookup.R8Cb3r2Forv(82242) + val.Substring(8, 2) + ResourceStrings.StringLookup.R8Cb3r2Forv(81858) + val.Substring(10, 2) + ResourceStrings.StringLookup.R8Cb3r2Forv(81858) + val.Substring(12, 2);
            }
            catch (Exception exception)
            {
                ShowLog(ResourceStrings.StringLookup.R8Cb3r2Forv(3514788) + exception.Message
                    + Environment.NewLine + ResourceStrings.StringLookup.R8Cb3r2Forv(3514624) + exception.StackTrace);
                return "";
            }
        }

        /// <summary>
        /// Returns the component's result for EncryptCert with field number 34, the same call
        /// GetCertUnitName uses for its trimming check.
        /// </summary>
        public override string GetCertDN(string subjectCN)
        {
            try
            {
                LoadCertContext();

                return g_obj.GetType().InvokeMember(ResourceStrings.StringLookup.R8Cb3r2Forv(79326),
                    BindingFlags.InvokeMethod, null, g_obj, new object[]
                    {
                        EncryptCert,
                        34
                    }).ToString();
            }
            catch (Exception exception)
            {
                ShowLog(ResourceStrings.StringLookup.R8Cb3r2Forv(3514832) + exception.Message
                    + Environment.NewLine + ResourceStrings.StringLookup.R8Cb3r2Forv(3514624) + exception.StackTrace);
                return "";
            }
        }

        /// <summary>
        /// Returns the freshly loaded EncryptCert itself, or an empty string if loading throws.
        /// </summary>
        public override string GetCertConext()
        {
            try
            {
                LoadCertContext();
                return EncryptCert;
            }
            catch (Exception exception)
            {
                ShowLog(ResourceStrings.StringLookup.R8Cb3r2Forv(3514876) + exception.Message
                    + Environment.NewLine + ResourceStrings.StringLookup.R8Cb3r2Forv(3514624) + exception.StackTrace);
                return "";
            }
        }

        /// <summary>
        /// Signs with the cached SealData and does not read it again. A call that runs
        /// ReadSignCertificate, such as CertInit, must come first, otherwise the component receives
        /// the field's initial value. The failure log also records the source data.
        /// </summary>
        public override string SignData(string pszSrcData, short nSigntype)
        {
            try
            {
                return g_obj.GetType().InvokeMember(ResourceStrings.StringLookup.R8Cb3r2Forv(80024),
                    BindingFlags.InvokeMethod, null, g_obj, new object[]
                    {
                        SealData,
                        pszSrcData
                    }).ToString();
            }
            catch (Exception exception)
            {
                ShowLog(ResourceStrings.StringLookup.R8Cb3r2Forv(3514922) + exception.Message
                    + Environment.NewLine + ResourceStrings.StringLookup.R8Cb3r2Forv(3514624) + exception.StackTrace
                    + ResourceStrings.StringLookup.R8Cb3r2Forv(212560) + pszSrcData);
                return "";
            }
        }

        /// <summary>
        /// The component receives the signed data first, then the source data, then the destination
        /// data.
        /// </summary>
        public override string DataVerify(string pszSrcData, string pszDstSignedData, string pszDstData, short nSigntype, string pszSignOrigData, short bAttachSrcdata, short nFormatype)
        {
            try
            {
                // Convert.ToBoolean parses the text as True or False, ignoring case. True returns
                // the string for key 11324 and false the one for key 69870. Any other text throws
                // FormatException, which is logged and also returns the 69870 string.
                if (Convert.ToBoolean(g_obj.GetType().InvokeMember(ResourceStrings.StringLookup.R8Cb3r2Forv(80186),
                    BindingFlags.InvokeMethod, null, g_obj, new object[]
                        {
                            pszDstSignedData,
                            pszSrcData,
                            pszDstData
                        }).ToString()))
                {
                    return ResourceStrings.StringLookup.R8Cb3r2Forv(11324);
                }
                else
                {
                    return ResourceStrings.StringLookup.R8Cb3r2Forv(69870);
                }
            }
            catch (Exception ex)
            {
                WriteLog(CABase.LogLevel.Error, ResourceStrings.StringLookup.R8Cb3r2Forv(3514952) + ex.Message 
                    + Environment.NewLine + ResourceStrings.StringLookup.R8Cb3r2Forv(3514624) + ex.StackTrace);
                return ResourceStrings.StringLookup.R8Cb3r2Forv(69870);
            }
        }

        /// <summary>
        /// Finds the verification type in an assembly next to the application. In a web request the
        /// folder comes from Server.MapPath, otherwise from the Windows Forms startup folder, and
        /// the looked-up file name is appended directly to it.
        /// </summary>
        Type SafeDotNet()
        {
            string dllPath = "";
            if (HttpContext.Current != null)
            {
                dllPath = HttpContext.Current.Server.MapPath(ResourceStrings.StringLookup.R8Cb3r2Forv(312864));
            }
            else
            {
                dllPath = Application.StartupPath;
            }
            Assembly assemblyClass;
            try
            {
                // Assembly.LoadFile needs an absolute path. Any load error is replaced by a new
                // exception with a fixed message, so the original cause does not reach callers.
                assemblyClass = Assembly.LoadFile(dllPath + ResourceStrings.StringLookup.R8Cb3r2Forv(3514982));
            }
            catch
            {
                throw new Exception(ResourceStrings.StringLookup.R8Cb3r2Forv(3515054));
            }
            // Assembly.GetType returns null rather than throwing when the name is absent, so the
            // check below is needed.
            Type classType = assemblyClass.GetType(ResourceStrings.StringLookup.R8Cb3r2Forv(3515174));
            if (classType == null)
            {
                throw new Exception(ResourceStrings.StringLookup.R8Cb3r2Forv(313064));
            }
            return classType;
        }

        /// <summary>
        /// Creates a new instance of the loaded type on every call and invokes the looked-up method
        /// with signed data, source data and destination data, in that order.
        /// </summary>
        public override string DataVerifyOnServer(string pszSrcData, string pszDstSignedData, string pszDstData)
        {
            try
            {
                Type classType = SafeDotNet();
                MethodInfo methodDataVerify = classType.GetMethod(ResourceStrings.StringLookup.R8Cb3r2Forv(1045466));
                if (methodDataVerify == null)
                {
                    throw new Exception(ResourceStrings.StringLookup.R8Cb3r2Forv(313150));
                }
                object obj = Activator.CreateInstance(classType);
                object[] dataVerifyParmas = { pszDstSignedData, pszSrcData, pszDstData };
                object result = methodDataVerify.Invoke(obj, dataVerifyParmas);
                // Only null, or text equal to the 69870 string, maps to that string. Every other
                // value maps to the 11324 string, whereas DataVerify treats text it cannot parse
                // as 69870.
                if (result == null || Convert.ToString(result) == ResourceStrings.StringLookup.R8Cb3r2Forv(69870))
                {
                    return ResourceStrings.StringLookup.R8Cb3r2Forv(69870);
                }
                else
                {
                    return ResourceStrings.StringLookup.R8Cb3r2Forv(11324);
                }
            }
            catch (TargetInvocationException ex)
            {
                // MethodInfo.Invoke wraps exceptions thrown inside the target method in
                // TargetInvocationException, so the inner message is surfaced after the looked-up
                // prefix. Exceptions of other types, including those from SafeDotNet, are not
                // caught here and reach the caller unchanged.
                throw new Exception(ResourceStrings.StringLookup.R8Cb3r2Forv(399840) + ex.InnerException.Message);
            }
            catch (COMException ex)
            {
                throw new Exception(ResourceStrings.StringLookup.R8Cb3r2Forv(399840) + (ex.InnerException != null ? ex.InnerException.Message : ex.Message));
            }
 
        }

        /// <summary>
        /// Reloads SN on every call; a failure is logged at error level and returns an empty
        /// string.
        /// </summary>
        public override string GetCertEncrypt()
        {
            try
            {
                LoadEncryptCertificate();
                return SN;
            }
            catch (Exception exception)
            {
                WriteLog(CABase.LogLevel.Error, ResourceStrings.StringLookup.R8Cb3r2Forv(3515258) + exception.Message 
                    + Environment.NewLine + ResourceStrings.StringLookup.R8Cb3r2Forv(3514624) + exception.StackTrace);
                return "";
            }
        }

        public override string GetEncryptSK(string pszData, string pszRecvSignCert)
        {
            // This first call sits outside any try block, so a null g_obj or a failing call throws
            // to the caller. When it returns the 69870 string a message box is shown, but the
            // method continues.
            string val = g_obj.GetType().InvokeMember(ResourceStrings.StringLookup.R8Cb3r2Forv(3515304), BindingFlags.InvokeMethod, null, g_obj, new object[0]).ToString();
            if (val == ResourceStrings.StringLookup.R8Cb3r2Forv(69870))
            {
                MessageBox.Show(ResourceStrings.StringLookup.R8Cb3r2Forv(3515332));
            }
            string ret = "";
            string encryptCert = "";
            // An existing file at pszRecvSignCert supplies the certificate text; otherwise the
            // method uses the SN loaded from the component. Both branches pass the certificate and
            // pszData to the same component method.
            if (File.Exists(pszRecvSignCert))
            {
                try
                {
                    ShowLog(ResourceStrings.StringLookup.R8Cb3r2Forv(3515728));
                    // Removes five looked-up substrings from the file text before it is passed to
                    // the component.
                    encryptCert = File.ReadAllText(pszRecvSignCert).Replace(ResourceStrings.StringLookup.R8Cb3r2Forv(84280), "").Replace(ResourceStrings.StringLookup.R8Cb3r2Forv(84338), "").Replace(ResourceStrings.StringLookup.R8Cb3r2Forv(77370), "");
                    encryptCert = encryptCert.Replace(ResourceStrings.StringLookup.R8Cb3r2Forv(81686), "");
                    encryptCert = encryptCert.Replace(ResourceStrings.StringLookup.R8Cb3r2Forv(81692), "");
                    ret = g_obj.GetType().InvokeMember(ResourceStrings.StringLookup.R8Cb3r2Forv(79132),
                        BindingFlags.InvokeMethod, null, g_obj, new object[]
                        {
                            encryptCert,
                            pszData
                        }).ToString();
                }
                catch (Exception ex)
                {
                    WriteLog(CABase.LogLevel.Error, ResourceStrings.StringLookup.R8Cb3r2Forv(3515764) + ex.Message
                        + Environment.NewLine + ResourceStrings.StringLookup.R8Cb3r2Forv(3514624) + ex.StackTrace);
                    ret = "";
                }
            }
            else
            {
                try
                {
                    ShowLog(ResourceStrings.StringLookup.R8Cb3r2Forv(3515802));
                    LoadEncryptCertificate();
                    ret = g_obj.GetType().InvokeMember(ResourceStrings.StringLookup.R8Cb3r2Forv(79132),
                        BindingFlags.InvokeMethod, null, g_obj, new object[]
                        {
                            SN,
                            pszData
                        }).ToString();
                }
                catch (Exception ex1)
                {
                    WriteLog(CABase.LogLevel.Error, ResourceStrings.StringLookup.R8Cb3r2Forv(3515838) + ex1.Message
                        + Environment.NewLine + ResourceStrings.StringLookup.R8Cb3r2Forv(3514624) + ex1.StackTrace);
                    ret = "";
                }
            }
            return ret;
        }


        /// <summary>
        /// Rereads SealData, then passes it with pszData to the component. Any failure is logged
        /// and returns an empty string.
        /// </summary>
        public override string GetDecryptSK(string pszData)
        {
            try
            {
                SealData = ReadSignCertificate();
                return g_obj.GetType().InvokeMember(ResourceStrings.StringLookup.R8Cb3r2Forv(79064), 
                    BindingFlags.InvokeMethod, null, g_obj, new object[]
                {
                     SealData,
                     pszData
                }).ToString();
            }
            catch (Exception exception)
            {
                WriteLog(CABase.LogLevel.Error, ResourceStrings.StringLookup.R8Cb3r2Forv(3515876) + exception.Message 
                    + Environment.NewLine + ResourceStrings.StringLookup.R8Cb3r2Forv(3514624) + exception.StackTrace);
                return "";
            }
        }

        /// <summary>
        /// Builds client markup from twenty looked-up lines in a fixed order, each followed by a
        /// line terminator. Each call returns a new builder.
        /// </summary>
        public override StringBuilder EpClientJS()
        {
            StringBuilder strValue = new StringBuilder();
            strValue.AppendLine(ResourceStrings.StringLookup.R8Cb3r2Forv(2952958));
            strValue.AppendLine(ResourceStrings.StringLookup.R8Cb3r2Forv(1640074));
            strValue.AppendLine(ResourceStrings.StringLookup.R8Cb3r2Forv(3515910));
            strValue.AppendLine(ResourceStrings.StringLookup.R8Cb3r2Forv(3516906));
            strValue.AppendLine(ResourceStrings.StringLookup.R8Cb3r2Forv(3020038));
            strValue.AppendLine(ResourceStrings.StringLookup.R8Cb3r2Forv(3020284));
            strValue.AppendLine(ResourceStrings.StringLookup.R8Cb3r2Forv(3517238));
            strValue.AppendLine(ResourceStrings.StringLookup.R8Cb3r2Forv(3517660));
            strValue.AppendLine(ResourceStrings.StringLookup.R8Cb3r2Forv(3518470));
            strValue.AppendLine(ResourceStrings.StringLookup.R8Cb3r2Forv(3518796));
            strValue.AppendLine(ResourceStrings.StringLookup.R8Cb3r2Forv(3519122));
            strValue.AppendLine(ResourceStrings.StringLookup.R8Cb3r2Forv(3519506));
            strValue.AppendLine(ResourceStrings.StringLookup.R8Cb3r2Forv(3519962));
            strValue.AppendLine(ResourceStrings.StringLookup.R8Cb3r2Forv(3021464));
            strValue.AppendLine(ResourceStrings.StringLookup.R8Cb3r2Forv(3021820));
            strValue.AppendLine(ResourceStrings.StringLookup.R8Cb3r2Forv(2958364));
            strValue.AppendLine(ResourceStrings.StringLookup.R8Cb3r2Forv(3520966));
            strValue.AppendLine(ResourceStrings.StringLookup.R8Cb3r2Forv(3521336));
            strValue.AppendLine(ResourceStrings.StringLookup.R8Cb3r2Forv(3521662));
            strValue.AppendLine(ResourceStrings.StringLookup.R8Cb3r2Forv(3522056));
            return strValue;
        }

        /// <summary>
        /// Returns a new builder holding two looked-up lines.
        /// </summary>
        public override StringBuilder EpClientObj()
        {
            StringBuilder strObj = new StringBuilder();
            strObj.AppendLine(ResourceStrings.StringLookup.R8Cb3r2Forv(1548112));
            strObj.AppendLine(ResourceStrings.StringLookup.R8Cb3r2Forv(3022600));
            return strObj;
        }

        public override StringBuilder EpClientJS4JS()
        {
            return new StringBuilder();
        }

        public override string EpClientAxdName()
        {
            return "";
        }

        /// <summary>
        /// Returns the looked-up string for key 69864.
        /// </summary>
        public override string ZhengShuType()
        {
            return ResourceStrings.StringLookup.R8Cb3r2Forv(69864);
        }

        /// <summary>
        /// Rereads SealData, then asks the component to check pin against it, returning 1 for true
        /// and 0 for false. There is no catch, so component errors and FormatException from text
        /// that is not boolean reach the caller.
        /// </summary>
        public override int CheckUserPin(string pin)
        {
            SealData = ReadSignCertificate();
            bool bln = Convert.ToBoolean(g_obj.GetType().InvokeMember(ResourceStrings.StringLookup.R8Cb3r2Forv(79736), 
                BindingFlags.InvokeMethod, null, g_obj, new object[] { SealData, pin }).ToString());
            if (bln)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }

        #region 以下是计算证书类型方法，非凭证类请直接返回1，凭证类分别设置对应值
        public override int GetCerType()
        {
            return 1;
        }
        public override bool NeedRootCheck()
        {
            return false;
        }
        /// <summary>
        /// Fills a new dictionary with three looked-up key/value pairs. Dictionary.Add throws
        /// ArgumentException if two of the looked-up keys are equal.
        /// </summary>
        public override Dictionary<string, string> T_SignInfo()
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            result.Add(ResourceStrings.StringLookup.R8Cb3r2Forv(240696), ResourceStrings.StringLookup.R8Cb3r2Forv(240708));
            result.Add(ResourceStrings.StringLookup.R8Cb3r2Forv(240720), ResourceStrings.StringLookup.R8Cb3r2Forv(3512548));
            result.Add(ResourceStrings.StringLookup.R8Cb3r2Forv(243544), ResourceStrings.StringLookup.R8Cb3r2Forv(3514392));
            return result;

        }
        #endregion
        /// <summary>获取设备序列号
        /// </summary>
        /// <returns>设备序列号</returns>
        public override string GetDeviceNum()
        {
            object SnCOM;
            // Uses a separate instance rather than g_obj, so this method works before CAInit and
            // leaves the cached fields untouched.
            SnCOM = Activator.CreateInstance(NorvoBex.ComFunction.GetTypeFromCLSID(new Guid(ResourceStrings.StringLookup.R8Cb3r2Forv(584920))));
            try {
                string sn = "";
                // The count arrives as text and is parsed with Convert.ToInt32. A count of zero or
                // less skips the loop and returns an empty string.
                int snCount = Convert.ToInt32(SnCOM.GetType().InvokeMember(ResourceStrings.StringLookup.R8Cb3r2Forv(1609876),
                BindingFlags.InvokeMethod, null, SnCOM, new object[0]).ToString());
                for (int i = 0; i < snCount; i++)
                {
                    string tsn = SnCOM.GetType().InvokeMember(ResourceStrings.StringLookup.R8Cb3r2Forv(1609908), BindingFlags.InvokeMethod, null, SnCOM, new object[] { i }).ToString();
                    // Returns the first non-empty value. Empty entries equal the initial empty sn
                    // and are skipped, while the first value that differs is kept and ends the
                    // loop. For entries "", "" and "X" the loop stops at index 2 and returns X.
                    if (sn != tsn)
                    {
                        sn = tsn;
                        if (!String.IsNullOrEmpty(sn))
                        {
                            break;
                        }

                    }
                }
                return sn;
            }
            catch (Exception ex)
            {
                ShowLog(ResourceStrings.StringLookup.R8Cb3r2Forv(3522408) + ex.Message
                    + Environment.NewLine + ResourceStrings.StringLookup.R8Cb3r2Forv(3514624) + ex.StackTrace);
                return "";
            }
            finally {
                // Clears the local reference on every exit path, after the return value has been
                // computed.
                SnCOM = null;
            }
        }

        public override string GetDeviceNumWithLic(string lic)
        {
            try
            {
                return "";
            }
            catch (Exception ex)
            {
                return "";
            }
        }

    }
}
