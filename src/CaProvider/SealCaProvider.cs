/*
 * Adapts an ActiveX signing and sealing control, reached through a Form1 instance, to the
 * CaProviderBase contract. It covers certificate lookup, signing, signature checks, encryption and
 * decryption, PIN handling and the client-side script tags. CertInit loads the key id and the
 * signing and encryption certificates into fields, and the certificate getters only read those
 * cached values. Many methods build a new Form1 and replace the shared control before they use it.
 * The user PIN is cached per instance. It is filled from the cache, from an encrypted registry
 * value when a marker file exists, or from a PIN dialog.
 */
using Microsoft.Win32;
using PinEntry;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Web;
using System.Windows.Forms;
using AxzSignSealAPILib;
using CaAbstractions;
using NorvoBex;
using NorvoBex.PELVENEXNewCA;
using ResourceStrings;
using LogLevel = NorvoBex.CABase.LogLevel;
namespace CaProvider
{
    /// <summary>
    /// Most members catch their own exceptions, log them through WriteLog and return 0 or an empty
    /// string, so callers see failure as a value and not as an exception.
    /// </summary>
    internal class SealCaProvider : CaProviderBase
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int CAType()
        {
            // Constant result that depends on no state and needs no initialization.
            return 369;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string[] GetProgID()
        {
            // Returns the array instance itself, so a caller that writes into it changes what
            // later calls return; the constructor fills it with two empty strings.
            return this.progIds;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int CAInit(int flag)
        {
            int result;
            try
            {
                // The control can only be reached as the form's axzSignSealAPI1 member, so the
                // form is created first and kept in hostForm. The flag argument is not read.
                this.hostForm = new Form1();
                this.signSealApi = this.hostForm.axzSignSealAPI1;
                result = 1;
            }
            catch (Exception ex)
            {
                this.WriteLog(LogLevel.Error, "初始化出错：" + ex.Message + Environment.NewLine + "堆栈：" + ex.StackTrace);
                result = 0;
            }
            return result;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void CAClose()
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int CertInit(int flag, string dn, string sn)
        {
            int result;
            try
            {
                // The flag, dn and sn arguments are not read. Every call rebuilds the form and
                // control, then caches the key id and that key's signing and encryption
                // certificates for the getters below.
                this.hostForm = new Form1();
                this.signSealApi = this.hostForm.axzSignSealAPI1;
                this.keyId = this.signSealApi.GetUKeyList();
                this.signCert = this.signSealApi.GetSignCert(this.keyId);
                this.encryptCert = this.signSealApi.GetEncryptCert(this.keyId);
                this.ShowLog(this.keyId);
                result = 1;
            }
            catch (Exception ex)
            {
                this.WriteLog(LogLevel.Error, "获取证书信息出错：" + ex.Message + Environment.NewLine + "堆栈：" + ex.StackTrace);
                result = 0;
            }
            return result;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string GetCertSN()
        {
            string result;
            try
            {
                // The certificate getters hand the cached signing certificate text to the control,
                // so they pass whatever signCert holds, which is null before any CertInit.
                result = this.signSealApi.GetCertSN(this.signCert);
            }
            catch (Exception ex)
            {
                this.WriteLog(LogLevel.Error, "获取证书信息出错：" + ex.Message + Environment.NewLine + "堆栈：" + ex.StackTrace);
                result = "";
            }
            return result;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string GetCertUnitName()
        {
            string result;
            try
            {
                result = this.signSealApi.GetCertSubjectUnit(this.signCert);
            }
            catch (Exception ex)
            {
                this.WriteLog(LogLevel.Error, "获取证书信息出错：" + ex.Message + Environment.NewLine + "堆栈：" + ex.StackTrace);
                result = "";
            }
            return result;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string GetCertValidDate()
        {
            string result;
            try
            {
                result = this.signSealApi.getCertNotAfterDate(this.signCert);
            }
            catch (Exception ex)
            {
                this.WriteLog(LogLevel.Error, "获取证书信息出错：" + ex.Message + Environment.NewLine + "堆栈：" + ex.StackTrace);
                result = "";
            }
            return result;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string GetCertDN(string flag)
        {
            string result;
            try
            {
                // Returns the issuer DN of the signing certificate; the flag argument is not read.
                result = this.signSealApi.GetCertIssuerDN(this.signCert);
            }
            catch (Exception ex)
            {
                this.WriteLog(LogLevel.Error, "获取证书信息出错：" + ex.Message + Environment.NewLine + "堆栈：" + ex.StackTrace);
                result = "";
            }
            return result;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string GetCertConext()
        {
            string result;
            try
            {
                // Returns the signing certificate text exactly as CertInit cached it, with no call
                // to the control.
                result = this.signCert;
            }
            catch (Exception ex)
            {
                this.WriteLog(LogLevel.Error, "获取证书原文出错：" + ex.Message + Environment.NewLine + "堆栈：" + ex.StackTrace);
                result = "";
            }
            return result;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string SignData(string indata, short alg)
        {
            // Refreshes the control and certificates before signing. The return value is ignored,
            // so a CertInit failure is only logged and signing goes on with whatever control is
            // present.
            this.CertInit(1, "", "");
            string result;
            try
            {
                string signature = "";
                // The alg argument is not read; the control always receives 1.
                int algo = 1;
                // The PIN is fetched only while the cache is null; after that it is reused until a
                // failed verification clears it.
                if (this.userPin == null)
                {
                    this.GetUserPin();
                }
                // The key id is read again just before the PIN check, so verification and signing
                // use the same key.
                this.keyId = this.signSealApi.GetUKeyList();
                if (this.signSealApi.VerifyPIN(this.keyId, this.userPin))
                {
                    signature = this.signSealApi.SignData(this.keyId, indata, algo);
                }
                else
                {
                    MessageBox.Show("密码验证错误！请重新签章。");
                    // Resetting to null makes the next SignData fetch the PIN again; this call
                    // returns the empty signature.
                    this.userPin = null;
                }
                result = signature;
            }
            catch (Exception ex)
            {
                this.WriteLog(LogLevel.Error, "签名出现异常：" + ex.Message + Environment.NewLine + "堆栈：" + ex.StackTrace + " inDataHash:" + indata);
                result = "";
            }
            return result;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string DataVerify(string hashData, string base64SignData, string certSN, short hashalg, string cert, short signType, short colorType)
        {
            string result;
            // The check runs on a control of its own, so the key's shared control stays usable.
            AxzSignSealAPI verifyApi = null;
            try
            {
                // A fresh form and control are built for each check and disposed in finally.
                verifyApi = new Form1().axzSignSealAPI1;
                int alg = 1;
                // A VerifySignData result of 0 maps to "1"; any other result, or an exception,
                // maps to "-2". The hashalg, cert, signType and colorType arguments are not read,
                // and alg is fixed at 1.
                if (verifyApi.VerifySignData(base64SignData, hashData, certSN, alg) == 0)
                {
                    result = "1";
                }
                else
                {
                    result = "-2";
                }
            }
            catch (Exception ex)
            {
                this.WriteLog(LogLevel.Error, "数字签名验证出错：" + ex.Message + Environment.NewLine + "堆栈：" + ex.StackTrace + " hash数据：" + hashData + " 签名数据：" + base64SignData + " 验签证书" + certSN);
                result = "-2";
            }
            finally
            {
                // verifyApi stays null when new Form1() throws, so Dispose is only called on a
                // control that was created.
                if (verifyApi != null)
                {
                    verifyApi.Dispose();
                }
            }
            return result;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string DataVerifyOnServer(string hashData, string base64SignData, string certSN)
        {
            string result;
            try
            {
                // No server call is made; the method returns the same code that DataVerify uses
                // for a failed check.
                result = "-2";
            }
            catch (Exception ex)
            {
                this.WriteLog(LogLevel.Error, "服务端验证签名数据出错：" + ex.Message + Environment.NewLine + "堆栈：" + ex.StackTrace);
                result = "1";
            }
            return result;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string GetCertEncrypt()
        {
            string result;
            try
            {
                // Encryption certificate cached by the last CertInit.
                result = this.encryptCert;
            }
            catch (Exception ex)
            {
                this.WriteLog(LogLevel.Error, "获取加密证书出错：" + ex.Message + Environment.NewLine + "堆栈：" + ex.StackTrace);
                result = "";
            }
            return result;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string GetEncryptSK(string message, string certdn)
        {
            string result;
            try
            {
                this.hostForm = new Form1();
                // Only the control is rebuilt here; encryptCert is not refreshed, so the fallback
                // branch uses the certificate from the last CertInit.
                this.signSealApi = this.hostForm.axzSignSealAPI1;
                // certdn is treated as a file path. If a file exists there, its contents become
                // the certificate; otherwise the cached encryption certificate is used.
                if (File.Exists(certdn))
                {
                    this.ShowLog("用文件");
                    // Despite its name, certSN holds the certificate body. Line breaks go first,
                    // then the PEM header and footer, so "-----BEGIN
                    // CERTIFICATE-----\r\nABC\r\nDEF\r\n-----END CERTIFICATE-----" becomes
                    // "ABCDEF".
                    string certSN = File.ReadAllText(certdn).Replace("\r", "").Replace("\n", "");
                    certSN = certSN.Replace("-----BEGIN CERTIFICATE-----", "");
                    certSN = certSN.Replace("-----END CERTIFICATE-----", "");
                    try
                    {
                        // The text is encoded as UTF-8 and then base64 before encryption, e.g.
                        // "ab" gives bytes 0x61 0x62 and then "YWI=". GetDecryptSK reverses both
                        // steps.
                        string message2 = Convert.ToBase64String(Encoding.UTF8.GetBytes(message));
                        result = this.signSealApi.EncryptData(message2, certSN);
                    }
                    catch (Exception ex)
                    {
                        // This inner catch covers only encryption with the file's certificate and
                        // logs it under its own message; other failures reach the outer catch.
                        this.WriteLog(LogLevel.Error, "使用提供的加密证书数据出错：" + ex.Message + Environment.NewLine + "堆栈：" + ex.StackTrace);
                        result = "";
                    }
                }
                else
                {
                    string message3 = Convert.ToBase64String(Encoding.UTF8.GetBytes(message));
                    result = this.signSealApi.EncryptData(message3, this.encryptCert);
                }
            }
            catch (Exception ex2)
            {
                this.WriteLog(LogLevel.Error, "数据加密出错：" + ex2.Message + Environment.NewLine + "堆栈：" + ex2.StackTrace);
                result = "";
            }
            return result;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string GetDecryptSK(string message)
        {
            string result;
            try
            {
                this.hostForm = new Form1();
                this.signSealApi = this.hostForm.axzSignSealAPI1;
                if (this.userPin == null)
                {
                    // The PIN is taken from the cache, the registry or the dialog, and it is not
                    // verified before decryption.
                    this.GetUserPin();
                }
                // The control's output must be base64; if it is not, FromBase64String throws and
                // the method returns "".
                byte[] bytes = Convert.FromBase64String(this.signSealApi.DecryptData(message, this.userPin));
                result = Encoding.UTF8.GetString(bytes);
            }
            catch (Exception ex)
            {
                this.WriteLog(LogLevel.Error, "数据解密出错：" + ex.Message + Environment.NewLine + "堆栈：" + ex.StackTrace);
                result = "";
            }
            return result;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override StringBuilder EpClientJS()
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.AppendLine("<script type=\"text/javascript\">");
            // The script body is fifteen lines fetched from StringLookup by numeric key and
            // emitted in this order, inside a single script element.
            stringBuilder.AppendLine(StringLookup.R8Cb3r2Forv(3843938));
            stringBuilder.AppendLine(StringLookup.R8Cb3r2Forv(3844058));
            stringBuilder.AppendLine(StringLookup.R8Cb3r2Forv(3845886));
            stringBuilder.AppendLine(StringLookup.R8Cb3r2Forv(3846108));
            stringBuilder.AppendLine(StringLookup.R8Cb3r2Forv(3846402));
            stringBuilder.AppendLine(StringLookup.R8Cb3r2Forv(3846720));
            stringBuilder.AppendLine(StringLookup.R8Cb3r2Forv(3847028));
            stringBuilder.AppendLine(StringLookup.R8Cb3r2Forv(3847422));
            stringBuilder.AppendLine(StringLookup.R8Cb3r2Forv(3847690));
            stringBuilder.AppendLine(StringLookup.R8Cb3r2Forv(3848514));
            stringBuilder.AppendLine(StringLookup.R8Cb3r2Forv(3848746));
            stringBuilder.AppendLine(StringLookup.R8Cb3r2Forv(3853122));
            stringBuilder.AppendLine(StringLookup.R8Cb3r2Forv(3853378));
            stringBuilder.AppendLine(StringLookup.R8Cb3r2Forv(3855266));
            stringBuilder.AppendLine(StringLookup.R8Cb3r2Forv(3857150));
            stringBuilder.AppendLine("</script>");
            return stringBuilder;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override StringBuilder EpClientObj()
        {
            // Nothing is emitted for this provider.
            return new StringBuilder();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string EpClientAxdName()
        {
            return "";
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override StringBuilder EpClientJS4JS()
        {
            StringBuilder stringBuilder = new StringBuilder();
            // Reads HttpContext.Current, so it only works during an ASP.NET request. Trimming the
            // trailing '/' keeps the root application "/" from giving "//Inc/..."; "/app/" gives
            // "/app/Inc/WelveLioClient/".
            string scriptRoot = HttpContext.Current.Request.ApplicationPath.TrimEnd('/') + "/Inc/WelveLioClient/";
            stringBuilder.AppendLine("<script type=\"text/javascript\" src=\"" + scriptRoot + "util/base64.js\"></script>");
            stringBuilder.AppendLine("<script type=\"text/javascript\" src=\"" + scriptRoot + "axgcajs/d2da23f41cecb10bd0239a01955bfa51.js\"></script>");
            stringBuilder.AppendLine("<script type=\"text/javascript\" src=\"" + scriptRoot + "axgcajs/f865bc6d33aff232864ff03d72167c24.js\"></script>");
            stringBuilder.AppendLine("<script type=\"text/javascript\" src=\"" + scriptRoot + "axgcajs/51f0dc83f38801511027ca2566593f19.js\"></script>");
            stringBuilder.AppendLine("<script type=\"text/javascript\" src=\"" + scriptRoot + "axgcajs/8f7e65bdc2fdda898931549132d7fd6f.js\"></script>");
            // The rest of the last tag, including its end, comes from StringLookup.
            stringBuilder.AppendLine("<script type=\"text/javascript\" src=\"" + scriptRoot + StringLookup.R8Cb3r2Forv(3857750));
            return stringBuilder;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ZhengShuType()
        {
            // Fixed value, independent of state.
            return "feng";
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int CheckUserPin(string pin)
        {
            int result;
            try
            {
                // Rebuilds the control and re-reads the key id before checking the supplied PIN.
                this.hostForm = new Form1();
                this.signSealApi = this.hostForm.axzSignSealAPI1;
                this.keyId = this.signSealApi.GetUKeyList();
                if (this.signSealApi.VerifyPIN(this.keyId, pin))
                {
                    // A verified PIN is cached for later SignData and GetDecryptSK calls.
                    this.userPin = pin;
                    result = 1;
                }
                else
                {
                    MessageBox.Show("密码验证错误！");
                    // The cache is set to "" and not null. SignData only fetches a PIN when the
                    // cache is null, so it then verifies with ""; GetUserPin treats "" and null
                    // alike.
                    this.userPin = "";
                    result = 0;
                }
            }
            catch (Exception ex)
            {
                this.WriteLog(LogLevel.Error, "验证签名密码出错：" + ex.Message + Environment.NewLine + "堆栈：" + ex.StackTrace);
                result = 0;
            }
            return result;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string GetDeviceNum()
        {
            string result;
            try
            {
                // Besides returning the key id, this replaces the shared control and keyId, so
                // GetUserPin's registry path also rebuilds the control.
                this.hostForm = new Form1();
                this.signSealApi = this.hostForm.axzSignSealAPI1;
                this.keyId = this.signSealApi.GetUKeyList();
                result = this.keyId;
            }
            catch (Exception ex)
            {
                this.WriteLog(LogLevel.Error, "获取设备号出错：" + ex.Message + Environment.NewLine + "堆栈：" + ex.StackTrace);
                result = "";
            }
            return result;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int GetCerType()
        {
            // Constant result.
            return 1;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool NeedRootCheck()
        {
            // Constant result.
            return false;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override Dictionary<string, string> T_SignInfo()
        {
            // A new dictionary is built on every call, so changes a caller makes do not carry over
            // to later calls.
            return new Dictionary<string, string>
            {
                {
                    "Name",
                    "示例平台用证书"
                },
                {
                    "CAC_URL",
                    "http://203.0.113.10:6015/ZJCA_GZF_GDZWJHService?wsdl"
                },
                {
                    "TSA_URL",
                    "https://203.0.113.11:8092/TSA"
                }
            };
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ReadRegistryValue(RegistryKey RootKey, string subKey, string key_name)
        {
            string result = "";
            // The second argument opens the subkey writable. A missing subkey leaves the result
            // "".
            RegistryKey registryKey = RootKey.OpenSubKey(subKey, true);
            if (registryKey != null)
            {
                try
                {
                    // A missing value makes GetValue return null, so ToString throws; the empty
                    // catch then leaves the result "".
                    result = registryKey.GetValue(key_name).ToString();
                }
                catch (Exception)
                {
                }
            }
            return result;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetUserPin()
        {
            string result;
            try
            {
                // Lookup order: the cached PIN, then the registry-stored PIN if the marker file
                // exists, then the PIN dialog.
                if (this.userPin == "" || this.userPin == null)
                {
                    // Only the existence of the marker file matters; its contents are never read.
                    if (File.Exists(this.pinMarkerPath))
                    {
                        string deviceNum = this.GetDeviceNum();
                        // GetDeviceNum returns "" rather than null when it fails, so in that case
                        // the lookup goes on with an empty device id.
                        if (deviceNum == null)
                        {
                            result = "";
                            return result;
                        }
                        string storedPin = "";
                        storedPin = SealCaProvider.DecryptStoredPin(deviceNum);
                        // An empty decryption result falls through to the dialog instead of being
                        // cached.
                        if (!string.IsNullOrEmpty(storedPin))
                        {
                            this.userPin = storedPin;
                            result = this.userPin;
                            return result;
                        }
                    }
                    PinDialog pinDialog = new PinDialog();
                    pinDialog.ShowDialog();
                    // The dialog's value is cached as returned, even when it is empty.
                    this.userPin = pinDialog.GetPin();
                }
                result = this.userPin;
            }
            catch (Exception)
            {
                result = "";
            }
            return result;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string DecryptStoredPin(string deviceNum)
        {
            string result;
            try
            {
                // The registry value name is the device number itself, under registryPath in
                // HKEY_CURRENT_USER.
                string storedCipher = SealCaProvider.ReadRegistryValue(Registry.CurrentUser, SealCaProvider.registryPath, deviceNum);
                if (storedCipher != "")
                {
                    // The key is the device number padded with '0' or cut to exactly 8 characters:
                    // "12345" becomes "12345000" and "ABCDEFGHIJ" becomes "ABCDEFGH".
                    result = ComFunction.Decrypt3DES(storedCipher, deviceNum.PadRight(8, '0').Substring(0, 8));
                }
                else
                {
                    // An empty stored value means no PIN was saved for this device.
                    result = "";
                }
            }
            catch (Exception)
            {
                result = "";
            }
            return result;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SealCaProvider()
        {
            this.keyId = "";
            // Marker file path whose existence allows the registry PIN lookup in GetUserPin.
            this.pinMarkerPath = Application.StartupPath + "\\Web.dll";
            this.progIds = new string[] { "", "" };
        }
        /// <summary>
        /// Signing certificate text set by CertInit and read by the certificate getters.
        /// </summary>
        private string signCert;
        /// <summary>
        /// Encryption certificate set by CertInit, returned by GetCertEncrypt and used as
        /// GetEncryptSK's fallback.
        /// </summary>
        private string encryptCert;
        /// <summary>
        /// null means not yet fetched; "" is left after a failed CheckUserPin.
        /// </summary>
        private string userPin;
        /// <summary>
        /// Key id from GetUKeyList, refreshed by most methods that use the key.
        /// </summary>
        private string keyId;
        private string pinMarkerPath;
        /// <summary>
        /// Control in current use; replaced whenever a method builds a new Form1.
        /// </summary>
        private AxzSignSealAPI signSealApi;
        /// <summary>
        /// Holds the form that hosts the current control, so the form stays referenced while the
        /// control is used.
        /// </summary>
        private Form1 hostForm;
        private string[] progIds;
        /// <summary>
        /// Public, static and writable; its value comes from StringLookup and sets where
        /// DecryptStoredPin reads in the registry.
        /// </summary>
        public static string registryPath = StringLookup.R8Cb3r2Forv(505038);
    }
}
