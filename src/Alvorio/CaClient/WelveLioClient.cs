/*
 * Works with certificates on a hardware key in two ways: through a CertificateX collection
 * filtered by issuer and key usage, and through a late-bound COM object whose methods are called
 * by name with InvokeMember. CAInit must run first, because it creates both objects. CertInit then
 * picks one way by trying to load a signing certificate, and records the choice in isNewCert,
 * which every getter, signing, encryption and decryption method checks. The COM way identifies the
 * key by certId and logs in with a PIN cached in userPin, which comes from the registry or a
 * dialog. Verification is routed by issuer, and the JS and markup methods return text for browser
 * pages.
 */
using NorvoBex;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Web;
using System.Windows.Forms;
using Microsoft.Win32;
using EpCertToolLib;

namespace Alvorio.CaClient
{
    /// <summary>
    /// CertFromText, WriteLog and ShowLog come from the base class. Most public operations catch
    /// their own exceptions and report failure as 0, "", "False" or false instead of throwing.
    /// </summary>
    internal class WelveLioClient : CaAbstractions.CaProviderBase
    {
        #region 接口
        
        #region 私有变量

        /// <summary>
        /// Created from a CLSID in CAInit and released by CAClose. On the old-certificate path its
        /// methods are called by name through reflection, and a reply of "6" from its login and
        /// verify methods is treated as success throughout this class.
        /// </summary>
        private object certXObject;
        /// <summary>
        /// Holds the PIN that last logged in successfully on the old path. It is cleared to ""
        /// whenever the dialog is cancelled, left empty or rejected, so the next signing or
        /// decryption prompts again.
        /// </summary>
        private string userPin;
        /// <summary>
        /// Key identifier, taken from the text after "/id:" in the list the COM object returns.
        /// Every old-path call passes it, so CertInit, CheckUserPin or GetDeviceNum must have set
        /// it first.
        /// </summary>
        private string certId;
        /// <summary>
        /// Set by LoadSigningCert. A non-null value after CertInit is what selects the
        /// new-certificate path.
        /// </summary>
        private CertificateX signCertificate;//证书签名
        /// <summary>
        /// Set by LoadEncryptCert, or built from a certificate file in GetEncryptSK.
        /// </summary>
        private CertificateX encryptCertificate;//证书加密
        /// <summary>
        /// Shared by both loaders. Each loader rewrites all filter properties before calling Load,
        /// so whichever loader ran last decides the settings that remain.
        /// </summary>
        private CertificateCollectionX certCollection;//证书对象容器类
        /// <summary>
        /// Selects the path in every certificate method: true uses the CertificateX objects, false
        /// uses the COM object. It starts false and is set true by CertInit, CheckUserPin,
        /// GetDeviceNum and GetEncryptSK; nothing in this class sets it back to false.
        /// </summary>
        private bool isNewCert;
        /// <summary>
        /// Returned as it is by GetProgID; the constructor fills both entries with empty strings.
        /// </summary>
        private string[] progIds;
        /// <summary>
        /// Subkey under the current user where ReadStoredPin looks for stored PINs. Because it is
        /// public and static, all instances share it, and the static constructor assigns it once.
        /// </summary>
        public static string registryPath;
        #endregion       

        /// <summary>
        /// Starts with an empty PIN and certId. Unless a stored PIN is read, the first old-path
        /// signing therefore opens the PIN dialog. certCollection and certXObject stay null until
        /// CAInit runs.
        /// </summary>
        public WelveLioClient()
        {
            userPin = "";
            certId = "";
            progIds = new string[] { "", "" };
        }

        /// <summary>
        /// Runs once before the type is first used, so registryPath is set before ReadStoredPin can
        /// be called.
        /// </summary>
        static WelveLioClient()
        {
            registryPath = "REGISTRY_PATH_PLACEHOLDER";
        }

        /// <summary>
        /// 获取证书类型
        /// </summary>
        /// <returns></returns>
        public override int CAType()
        {
            // Fixed value; no instance state affects it.
            return 208;
        }
        /// <summary>
        /// 加载签名证书
        /// </summary>
        /// <returns></returns>
        public bool LoadSigningCert()
        {
            // Sets the collection's filters before each Load: quiet mode, crypto interface,
            // provider module, key usage 32, and the issuer substring from GetIssuer. If no
            // certificate matches, it returns false and leaves signCertificate as it was. This
            // matters because CertInit tests that field for null. Any exception also gives false,
            // including a null certCollection before CAInit or after CAClose.
            try
            {
                certCollection.Quiet = 1;
                certCollection.CryptoInterface = 3;
                certCollection.ProviderModuleName = "UFSafeTKey";
                certCollection.CF_KeyUsage = 32;
                certCollection.CF_Issuer_Contains = GetIssuer();
                // Load returns how many certificates match the filters set just above.
                int certCount = certCollection.Load();
                if (certCount == 0)
                {
                    return false;
                }
                else if (certCount == 1)
                {
                    // A single match is taken without asking the user.
                    signCertificate = certCollection.GetAt(0);
                    signCertificate.Quiet = 1;
                    return true;
                }
                else
                {
                    // With more than one match, the user picks one in a dialog. In both branches
                    // Quiet is set to 1 on whichever certificate ends up chosen.
                    signCertificate = certCollection.SelectCertificateDialog();
                    signCertificate.Quiet = 1;
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// 加载加密证书
        /// </summary>
        /// <returns></returns>
        public bool LoadEncryptCert()
        {
            // Same steps as LoadSigningCert, but with key usage 16 and the result stored in
            // encryptCertificate. A count of 0 returns false without touching the field, and
            // exceptions also give false.
            try
            {
                certCollection.Quiet = 1;
                certCollection.CryptoInterface = 3;
                certCollection.ProviderModuleName = "UFSafeTKey";
                certCollection.CF_KeyUsage = 16;
                certCollection.CF_Issuer_Contains = GetIssuer();
                int certCount = certCollection.Load();
                if (certCount == 0)
                {
                    return false;
                }
                if (certCount == 1)
                {
                    encryptCertificate = certCollection.GetAt(0);
                    encryptCertificate.Quiet = 1;
                    return true;
                }
                encryptCertificate = certCollection.SelectCertificateDialog();
                encryptCertificate.Quiet = 1;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// CA初始化
        /// </summary>
        /// <param name="mode">0:本机测试;1:远程Ca版</param>
        /// <returns></returns>
        public override int CAInit(int mode)
        {
            // Creates the two objects the rest of the class needs: a new certificate collection,
            // and the COM object whose type the NorvoBex helper looks up by CLSID. Returns 1 on
            // success, or 0 with a logged error if either creation throws.
            try
            {
                certCollection = new CertificateCollectionXClass();
                Type typeFromProgID = NorvoBex.ComFunction.GetTypeFromCLSID(new Guid("00000000-0000-0000-0000-000000000000"));
                certXObject = Activator.CreateInstance(typeFromProgID);
                return 1;
            }
            catch (Exception e)
            {
                WriteLog(CABase.LogLevel.Error, "加载证书对象时出错：" + e.Message + Environment.NewLine + "异常堆栈：" + e.StackTrace);
                return 0;
            }
        }

        /// <summary>
        /// 获取该CA签发厂家的ProgID值
        /// </summary>
        /// <returns></returns>
        public override string[] GetProgID()
        {
            // Returns the shared array itself, so a caller that changes an element changes what
            // later calls return.
            return progIds;
        }

        /// <summary>
        /// 关闭CA
        /// </summary>
        public override void CAClose()
        {
            // Releases the COM object, the collection and both certificates, but keeps isNewCert,
            // certId and userPin. Until CAInit runs again, the loaders return false and the COM
            // calls throw, and the calling methods catch those exceptions.
            certXObject = null;
            certCollection = null;
            signCertificate = null;
            encryptCertificate = null;
        }

        /// <summary>
        /// 返回证书发行商的名称，适配新旧证书的方法：-CA在webConfig进行配置。
        /// </summary>
        /// <returns>配置的证书发行商名称，未配置时返回默认发行商</returns>
        public override string GetIssuer()
        {
            // Reads the issuer substring from the CA_SerialSub app setting. Both loaders filter on
            // it, and the verification methods compare a certificate's Issuer with it to choose
            // how to verify.
            var issuer = ConfigurationManager.AppSettings["CA_SerialSub"];
            if (string.IsNullOrEmpty(issuer))
            {
                // A built-in issuer name is used when the setting is missing or empty, so
                // filtering and routing still have a value.
                issuer = "广东省电子商务认证有限公司";
            }
            return issuer;
        }

        /// <summary>
        /// 证书初始化
        /// </summary>
        /// <param name="mode">为0时：使用现有客户端；为1时。使用免安装客户端</param>
        /// <param name="appUse">指出证书应用模式，对于电子印章取0，其他应用模式现未支持，取默认值为0</param>
        /// <param name="certFilePath">指出证书路径，对于电子印章此值为空，</param>
        /// <returns></returns>
        public override int CertInit(int mode, string appUse, string certFilePath)
        {
            // Chooses the path for this instance. If LoadSigningCert finds a signing certificate,
            // the new path is used: the encryption certificate is loaded too and isNewCert is set.
            // Otherwise the COM object is initialized and asked for its signing certificate list,
            // and certId is cut out of that list. Returns 1 either way, or 0 with a logged error
            // on an exception. SignData and the old-path GetCertSN call it again before each use,
            // which refreshes certId.
            int result;
            try
            {
                LoadSigningCert();//加载签名证书
                // The field is null here only if no earlier load filled it or CAClose cleared it,
                // because a failed load leaves the field unchanged.
                if (signCertificate != null)//判断是否是新证书
                {
                    // The result of this load is not checked, so encryptCertificate may still be
                    // null. GetCertEncrypt and GetEncryptSK load it again when they need it.
                    LoadEncryptCert();//加载加密证书
                    isNewCert = true;
                    result = 1;
                }
                else
                {
                    //证书组件初始化
                    certXObject.GetType().InvokeMember("EpCertXInit", BindingFlags.InvokeMethod, null, certXObject, new object[0]);
                    //加载签名证书
                    string signcertList = certXObject.GetType().InvokeMember("Alvorio_SignListCert", BindingFlags.InvokeMethod, null, certXObject, new object[0]).ToString();
                    // Keeps everything after the first "/id:". For "xxx/id:42" (length 9), IndexOf
                    // gives 3, so the start is 7 and the length is 9 - 3 - 4 = 2, giving "42". If
                    // the marker is absent, IndexOf gives -1 and the text from index 3 on is
                    // taken.
                    certId = signcertList.Substring(signcertList.IndexOf("/id:") + 4, signcertList.Length - signcertList.IndexOf("/id:") - 4);
                    result = 1;
                }
            }
            catch (Exception e)
            {
                WriteLog(CABase.LogLevel.Error, "初始化证书组件出错：" + e.Message + Environment.NewLine + "异常堆栈：" + e.StackTrace);
                result = 0;
            }
            return result;
        }



        /// <summary>
        /// 获取证书序列号
        /// </summary>
        /// <returns></returns>
        public override string GetCertSN()
        {
            // On the new path, returns the signing certificate's SerialNumber, loading the
            // certificate first if the field is null. On the old path, it reruns CertInit to
            // refresh certId, looks up the certificate name for certId, and asks for protected
            // info item 2 under that name. Any exception is logged and gives "".
            string result;
            try
            {
                if (isNewCert)
                {
                    if (signCertificate == null)
                    {
                        // If no certificate matches, the field stays null; the next line then
                        // throws and the catch returns "".
                        LoadSigningCert();
                    }
                    result = signCertificate.SerialNumber;
                }
                else
                {
                    // CertInit may reopen a selection dialog or reinitialize the COM object on
                    // each call, because it repeats the whole loading sequence.
                    CertInit(1, "", "");
                    string certname = certXObject.GetType().InvokeMember("Alvorio_GetCertNameByID", BindingFlags.InvokeMethod, null, certXObject, new object[] { certId }).ToString();
                    result = certXObject.GetType().InvokeMember("Alvorio_GetProtectInfo", BindingFlags.InvokeMethod, null, certXObject, new object[] { certname, 2 }).ToString();
                }
            }
            catch (Exception e)
            {
                WriteLog(CABase.LogLevel.Error, "证书序列号出错：" + e.Message + Environment.NewLine + "异常堆栈：" + e.StackTrace);
                result = "";
            }
            return result;
        }

        /// <summary>
        /// 获取证书拥有者姓名
        /// </summary>
        /// <returns></returns>
        public override string GetCertUnitName()
        {
            // On the new path, returns the signing certificate's FriendlyName. On the old path, it
            // asks for info item 7 and keeps the text after "cn=". Unlike GetCertSN, it does not
            // call CertInit first, so certId must already be set.
            string result;
            try
            {
                if (isNewCert)
                {
                    if (signCertificate == null)
                    {
                        LoadSigningCert();
                    }
                    result = signCertificate.FriendlyName;
                }
                else
                {
                    string certname = certXObject.GetType().InvokeMember("Alvorio_GetCertNameByID", BindingFlags.InvokeMethod, null, certXObject, new object[] { certId }).ToString();
                    string certInfo = certXObject.GetType().InvokeMember("Alvorio_GetProtectInfo", BindingFlags.InvokeMethod, null, certXObject, new object[] { certname, 7 }).ToString();
                    // For "o=X,cn=Bob" (length 10), IndexOf gives 4, so the start is 7 and the
                    // length is 10 - 4 - 3 = 3, giving "Bob".
                    certInfo = certInfo.Substring(certInfo.IndexOf("cn=") + 3, certInfo.Length - certInfo.IndexOf("cn=") - 3);
                    result = certInfo;
                }
            }
            catch (Exception e)
            {
                WriteLog(CABase.LogLevel.Error, "证书拥有者姓名出错：" + e.Message + Environment.NewLine + "异常堆栈：" + e.StackTrace);
                result = "";
            }
            return result;
        }

        /// <summary>
        /// 获取证书有效期
        /// </summary>
        /// <returns></returns>
        public override string GetCertValidDate()
        {
            // On the new path, returns NotAfterSystemTime exactly as the certificate gives it. On
            // the old path, it asks for info item 6 and keeps the text after the 10-character
            // marker "NotAfter: ", space included.
            string result;
            try
            {
                if (isNewCert)
                {
                    if (signCertificate == null)
                    {
                        LoadSigningCert();
                    }
                    result = signCertificate.NotAfterSystemTime;
                }
                else
                {
                    string certName = certXObject.GetType().InvokeMember("Alvorio_GetCertNameByID", BindingFlags.InvokeMethod, null, certXObject, new object[] { certId }).ToString();
                    string certInfo = certXObject.GetType().InvokeMember("Alvorio_GetProtectInfo", BindingFlags.InvokeMethod, null, certXObject, new object[] { certName, 6 }).ToString();
                    // For "s; NotAfter: abc" (length 16), IndexOf gives 3, so the start is 13 and
                    // the length is 16 - 3 - 10 = 3, giving "abc".
                    certInfo = certInfo.Substring(certInfo.IndexOf("NotAfter: ") + 10, certInfo.Length - certInfo.IndexOf("NotAfter: ") - 10);
                    result = certInfo;
                }
            }
            catch (Exception e)
            {
                WriteLog(CABase.LogLevel.Error, "证书有效期出错：" + e.Message + Environment.NewLine + "异常堆栈：" + e.StackTrace);
                result = "";
            }
            return result;
        }

        /// <summary>
        /// 获取证书DN值
        /// </summary>
        /// <param name="CertList">返回旧证书时，需要传入参数，如果为新证书，则参数可以设置为空</param>
        /// <returns></returns>
        public override string GetCertDN(string CertList)
        {
            // On the new path, returns the signing certificate's Issuer. On the old path, returns
            // info item 5 unchanged, using the name looked up from certId.
            string result;
            try
            {
                if (isNewCert)
                {
                    if (signCertificate == null)
                    {
                        LoadSigningCert();
                    }
                    result = signCertificate.Issuer;
                }
                else
                {
                    string certname = certXObject.GetType().InvokeMember("Alvorio_GetCertNameByID", BindingFlags.InvokeMethod, null, certXObject, new object[] { certId }).ToString();
                    result = certXObject.GetType().InvokeMember("Alvorio_GetProtectInfo", BindingFlags.InvokeMethod, null, certXObject, new object[] { certname, 5 }).ToString();
                }
            }
            catch (Exception e)
            {
                WriteLog(CABase.LogLevel.Error, "证书DN值出错：" + e.Message + Environment.NewLine + "异常堆栈：" + e.StackTrace);
                result = "";
            }
            return result;
        }

        /// <summary>
        /// 获取证书公钥
        /// </summary>
        /// <returns></returns>
        public override string GetCertConext()
        {
            // On the new path, returns the certificate's Content. On the old path, returns the
            // certificate name looked up by certId, the same value the other old-path getters use
            // as their lookup key.
            string result;
            try
            {
                if (isNewCert)
                {
                    if (signCertificate == null)
                    {
                        LoadSigningCert();
                    }
                    result = signCertificate.Content;
                }
                else
                {
                    result = certXObject.GetType().InvokeMember("Alvorio_GetCertNameByID", BindingFlags.InvokeMethod, null, certXObject, new object[] { certId }).ToString();
                }
            }
            catch (Exception e)
            {
                WriteLog(CABase.LogLevel.Error, "获取证书公钥出错：" + e.Message + Environment.NewLine + "异常堆栈：" + e.StackTrace);
                result = "";
            }
            return result;
        }

        /// <summary>
        /// P1签名接口
        /// </summary>
        /// <param name="source">签名源</param>
        /// <param name="keyType">证书类型0：UFT Key证书;1：文件证书</param>
        /// <returns>Base64签名值</returns>
        public override string SignData(string source, short keyType)
        {
            // Reruns CertInit before every signature, so the path and certId match the key that is
            // present now. CertInit catches its own errors, so a failure there only shows up in
            // the branch below.
            CertInit(1, "", "");
            string result;
            try
            {
                if (isNewCert)
                {
                    if (signCertificate == null)
                    {
                        LoadSigningCert();
                    }
                    // The new path signs with the certificate's PKCS1String and does no PIN
                    // handling here.
                    result = signCertificate.PKCS1String(source);
                }
                else
                {
                    // On the old path, a PIN must log the COM object in before signing. If
                    // LoginPINs.exe is next to the application, the PIN stored for this key's
                    // device number replaces the cached one, even when the registry holds none and
                    // the result is "".
                    string pins = "";
                    if (System.IO.File.Exists(Application.StartupPath + "\\" + "LoginPINs.exe"))
                    {
                        // GetDeviceNum replaces certCollection, reloads the signing certificate
                        // and may set isNewCert, so this lookup changes shared state in the middle
                        // of the call.
                        pins = ReadStoredPin(GetDeviceNum());
                        userPin = pins;
                    }
                    // notPw records that no PIN is cached, which makes the dialog the only source.
                    // With a cached PIN, login is tried first, and the dialog appears only when
                    // the reply is not "6".
                    bool notPw = false;
                    if (userPin == "" || userPin == null)
                    {
                        notPw = true;
                    }
                    else
                    {
                        if (certXObject.GetType().InvokeMember("Alvorio_Login", BindingFlags.InvokeMethod, null, certXObject, new object[] { certId, userPin }).ToString() != "6")
                        {
                            // An exit value of "1" is treated as cancel, and an empty PIN shows a
                            // message. In both cases userPin is cleared and "" is returned without
                            // signing.
                            PinEntry.PinDialog Form2 = new PinEntry.PinDialog();
                            Form2.ShowDialog();
                            pins = Form2.GetPin();
                            if (Form2.exit == "1")
                            {
                                userPin = "";
                                return "";
                            }
                            else if (pins == "")
                            {
                                userPin = "";
                                MessageBox.Show("口令不能为空！");
                                return "";
                            }
                            else
                            {
                                // The entered PIN is cached only if login replies "6". Any other
                                // reply clears the cache, shows a failure message and returns "".
                                if (certXObject.GetType().InvokeMember("Alvorio_Login", BindingFlags.InvokeMethod, null, certXObject, new object[] { certId, pins }).ToString() == "6")
                                {
                                    userPin = pins;
                                }
                                else
                                {
                                    userPin = "";
                                    MessageBox.Show("口令验证失败！");
                                    return "";
                                }
                            }                                                       
                        }                      
                    }
                    // Reached only when no PIN was cached, so the branch above did not run; the
                    // dialog outcomes are handled the same way.
                    if(notPw){
                        PinEntry.PinDialog Form2 = new PinEntry.PinDialog();
                        Form2.ShowDialog();
                        pins = Form2.GetPin();
                        if (Form2.exit == "1")
                        {
                            userPin = "";
                            return "";
                        }
                        else if (pins == "")
                        {
                            userPin = "";
                            MessageBox.Show("口令不能为空！");
                            return "";
                        }
                        else
                        {
                            if (certXObject.GetType().InvokeMember("Alvorio_Login", BindingFlags.InvokeMethod, null, certXObject, new object[] { certId, pins }).ToString() == "6")
                            {
                                userPin = pins;
                            }
                            else
                            {
                                userPin = "";
                                MessageBox.Show("口令验证失败！");
                                return "";
                            }  
                        }
                    }

                    //签名
                    result = certXObject.GetType().InvokeMember("Alvorio_PKCS1Sign", BindingFlags.InvokeMethod, null, certXObject, new object[] { certId, source }).ToString();
                }
            }
            catch (Exception e)
            {
                // Logs the source text with the error. For any failure the method returns "", the
                // same value as a cancelled PIN dialog.
                WriteLog(CABase.LogLevel.Error, "P1签名出错：" + e.Message + Environment.NewLine + "异常堆栈：" + e.StackTrace + "异常源：" + source);
                result = "";
            }
            return result;
        }
       
        /// <summary>
        /// 签名值验证
        /// </summary>
        /// <param name="source">明文信息</param>
        /// <param name="encCert">签名者证书</param>
        /// <param name="sigData">P1签名值</param>
        /// <param name="type">打包类型 0：P1；1：CADES_BES；2：P7；4：CarbonSign；8：TSA</param>
        /// <returns></returns>
        public override string DataVerify(string source, string encCert, string sigData, short type, string tsaTime, short hashType, short encAlgType)
        {
            // Routes by issuer. Certificates whose Issuer contains GetIssuer() are checked by the
            // COM object, where "6" means valid. All others are built from the Base64 text through
            // certCollection and checked with PKCS1Verify. Returns the string "True" or "False",
            // and "False" also for any exception, which is logged together with the inputs.
            try
            {
                X509Certificate2 cert = CertFromText(encCert);
                if (cert.Issuer.Contains(GetIssuer()))
                {
                    if (certXObject.GetType().InvokeMember("Alvorio_PKCS1VerifyCert", BindingFlags.InvokeMethod, null, certXObject, new object[] { encCert, source, sigData }).ToString() == "6")
                    {
                        return "True";
                    }
                    return "False";
                }
                else
                {
                    // Creates the collection on demand, so verifying certificates from other
                    // issuers works even if CAInit has not run.
                    if (certCollection == null)
                    {
                        certCollection = new CertificateCollectionXClass();
                    }
                    CertificateX otherCertificate = certCollection.CreateCertificateBase64(encCert);
                    // Any result whose text is not "False" counts as valid.
                    if (otherCertificate.PKCS1Verify(sigData, source).ToString() == "False")
                    {
                        return "False";
                    }
                    return "True";
                }
            }
            catch (Exception e)
            {
                WriteLog(CABase.LogLevel.Error, "签名值验证出错：" + e.Message + Environment.NewLine + "异常堆栈：" + e.StackTrace + "source:" + source + "encCert:" + encCert+ "p1Sig:" + sigData);
                return "False";
            }
        }

        /// <summary>
        /// 线上验签名
        /// </summary>
        /// <param name="source">签名源</param>
        /// <param name="encCert">签名证书</param>
        /// <param name="sigData">客户端P1签名</param>
        /// <returns>返回验证结果</returns>
        /// <remarks>AGW110P1验签服务</remarks>
        public override string DataVerifyOnServer(string source, string encCert, string sigData)
        {
            // appId and the empty operid go into the verification request below; operIds is used
            // only in the certificate request object.
            string appId = "YOUR_APP_ID";//系统ID
            string operIds = "operID";//验签服务（10P1/20PCadesBes/30P7/50PdfSign）
            string operid = "";//验签服务（10P1/20PCadesBes/30P7/50PdfSign）
            try
            {
                // Routes by issuer like DataVerify, but certificates from the configured issuer
                // are checked by the web service at the CertIP app setting instead of the COM
                // object. Certificates from other issuers are verified locally, exactly as in
                // DataVerify. Service errors land in the catch and give "False".
                X509Certificate2 cert = CertFromText(encCert);
                if (cert.Issuer.Contains(GetIssuer()))
                {
                    //初始化验证服务
                    AGWServiceZGJN.AGWService client = new AGWServiceZGJN.AGWService();
                    // Timeout is 5000 ms; a slower reply throws, and the catch turns that into
                    // "False".
                    client.Timeout = 5000;//连接服务超时时间设置(毫秒单位)
                    client.Url = ConfigurationManager.AppSettings["CertIP"];

                    //建立取证书结构
                    AGWServiceZGJN.CkCertReq ckcertreq = new AGWServiceZGJN.CkCertReq();
                    ckcertreq.appID = appId;
                    ckcertreq.operID = operIds;
                    ckcertreq.cert = encCert;

                    //建立P1签名验证参数结构
                    AGWServiceZGJN.P1VerifyReq p1VerifyReq = new AGWServiceZGJN.P1VerifyReq();
                    p1VerifyReq.appID = appId;
                    p1VerifyReq.operID = operid;
                    p1VerifyReq.orgData = source;
                    p1VerifyReq.sigCert = encCert;
                    p1VerifyReq.signedData = sigData;

                    //调用 WS_P1Verify 服务
                    if (client.WS_P1Verify(p1VerifyReq).result == 0)
                    {
                        // Only a result of exactly 0 counts as failure; every other value is
                        // reported as valid.
                        return "False";
                    }
                    else
                    {
                        return "True";
                    }
                }
                else
                {
                    if (certCollection == null)
                    {
                        certCollection = new CertificateCollectionXClass();
                    }
                    CertificateX otherCertificate = certCollection.CreateCertificateBase64(encCert);
                    if (otherCertificate.PKCS1Verify(sigData, source).ToString() == "False")
                    {
                        return "False";
                    }
                    return "True";
                }

            }
            catch (Exception e)
            {
                WriteLog(CABase.LogLevel.Error, "线上验签名出错：" + e.Message + Environment.NewLine + "异常堆栈：" + e.StackTrace);
                return "False";
            }
        }

        /// <summary>
        /// 加密公钥
        /// </summary>
        /// <returns></returns>
        public override string GetCertEncrypt()
        {
            // On the new path, returns the encryption certificate's Content, loading it first if
            // none is held. On the old path, exports the encryption certificate as PEM text
            // through the COM object.
            string result;
            try
            {
                if (isNewCert)
                {
                    if (encryptCertificate == null)
                    {
                        LoadEncryptCert();
                    }
                    // If GetEncryptSK earlier stored a certificate from a file, that certificate
                    // is returned here instead of the key's own.
                    result = encryptCertificate.Content;
                }
                else
                {
                    result = certXObject.GetType().InvokeMember("Alvorio_ExportEncCertPem", BindingFlags.InvokeMethod, null, certXObject, new object[] { certId }).ToString();
                }
            }
            catch (Exception e)
            {
                WriteLog(CABase.LogLevel.Error, "获取加密公钥出错：" + e.Message + Environment.NewLine + "异常堆栈：" + e.StackTrace);
                result = "";
            }
            return result;
        }

        /// <summary>
        /// 加密源数据
        /// </summary>
        /// <param name="source">源数据</param>
        /// <param name="certList">加密因子，私有加密算法使用，如霞光采用文件证书是，该参数可传空,如采用数字证书或其他证书，该参数表示证书路径</param>
        /// <returns>加密数据</returns>
        public override string GetEncryptSK(string source, string certList)
        {
            // The mode depends on whether certList names an existing file. With a file, its
            // certificate is used; without one, the key's own encryption certificate is used. The
            // "加密0" and "加密1" log lines show which mode ran. Reading and parsing the file happen
            // before the try, so their exceptions reach the caller. Encryption failures return "".
            if (System.IO.File.Exists(certList))
            {
                ShowLog("加密0");
                //方法一：
                string cert = System.IO.File.ReadAllText(certList).Replace("-----BEGIN CERTIFICATE-----", "").Replace("-----END CERTIFICATE-----", "").Replace("\r\n", "");

                X509Certificate2 cert2 = CertFromText(cert);
                // An issuer containing this fixed substring switches the instance to the new path.
                // isNewCert then stays true, so later calls on this instance also use the
                // CertificateX objects. Other issuers leave isNewCert as it was.
                if (cert2.Issuer.Contains("ebctrust"))
                {
                    isNewCert = true;
                }
                try
                {
                    if (isNewCert)
                    {
                        // Replaces encryptCertificate with the certificate from the file.
                        encryptCertificate = certCollection.CreateCertificateBase64(cert);
                        return encryptCertificate.PublicEncrypt(source);
                    }
                    // The old path passes the Base64 certificate text and the data to the COM
                    // object's encode method.
                    return certXObject.GetType().InvokeMember("Alvorio_ASCEncode", BindingFlags.InvokeMethod, null, certXObject, new object[] { cert, source }).ToString();
                }
                catch (Exception e)
                {
                    WriteLog(CABase.LogLevel.Error, "使用文件证书公钥加密出错：" + e.Message + Environment.NewLine + "异常堆栈：" + e.StackTrace);
                    return "";
                }
            }
            else
            {
                ShowLog("加密1");
                //方法二
                try
                {
                    // The new path reloads the encryption certificate from the key on every call,
                    // replacing any certificate set from a file. If nothing matches, the field
                    // keeps its previous value and that certificate is used.
                    if (isNewCert)
                    {
                        LoadEncryptCert();
                        return encryptCertificate.PublicEncrypt(source);
                    }
                    // The old path exports the key's encryption certificate as PEM and encrypts
                    // with it through the COM object.
                    string encryptCert = certXObject.GetType().InvokeMember("Alvorio_ExportEncCertPem", BindingFlags.InvokeMethod, null, certXObject, new object[] { certId }).ToString();
                    return certXObject.GetType().InvokeMember("Alvorio_ASCEncode", BindingFlags.InvokeMethod, null, certXObject, new object[] { encryptCert, source }).ToString();
                }
                catch (Exception e)
                {
                    WriteLog(CABase.LogLevel.Error, "使用USB KEY公钥加密出错：" + e.Message + Environment.NewLine + "异常堆栈：" + e.StackTrace);
                    return "";
                }
            }
        }

        /// <summary>
        /// 加密数据解密
        /// </summary>
        /// <param name="source">加密数据</param>
        /// <returns>源数据</returns>
        public override string GetDecryptSK(string source)
        {
            // Decrypts with the private key. The new path reloads the encryption certificate and
            // calls PrivateDecrypt. The old path goes through the same PIN steps as SignData
            // (stored PIN, cached PIN, dialog) before the COM object decrypts under certId. Every
            // failure returns "", including a cancelled or rejected PIN.
            string result;
            try
            {
                if (isNewCert)
                {
                    // A selection dialog may appear here when several certificates match.
                    LoadEncryptCert();
                    result = encryptCertificate.PrivateDecrypt(source);
                }
                else
                {
                    string pins = "";
                    if (System.IO.File.Exists(Application.StartupPath + "\\" + "LoginPINs.exe"))
                    {
                        // Same stored-PIN lookup as SignData, with the same side effects of
                        // GetDeviceNum on certCollection, signCertificate and isNewCert.
                        pins = ReadStoredPin(GetDeviceNum());
                        userPin = pins;
                    }
                    bool notPw = false;
                    if (userPin == "" || userPin == null)
                    {
                        notPw = true;
                    }
                    else
                    {
                        // A cached PIN that no longer logs in leads to the dialog; "6" is the only
                        // reply accepted as success.
                        if (certXObject.GetType().InvokeMember("Alvorio_Login", BindingFlags.InvokeMethod, null, certXObject, new object[] { certId, userPin }).ToString() != "6")
                        {
                            PinEntry.PinDialog Form2 = new PinEntry.PinDialog();
                            Form2.ShowDialog();
                            pins = Form2.GetPin();
                            if (Form2.exit == "1")
                            {
                                userPin = "";
                                return "";
                            }
                            else if (pins == "")
                            {
                                userPin = "";
                                MessageBox.Show("口令不能为空！");
                                return "";
                            }
                            else
                            {
                                if (certXObject.GetType().InvokeMember("Alvorio_Login", BindingFlags.InvokeMethod, null, certXObject, new object[] { certId, pins }).ToString() == "6")
                                {
                                    userPin = pins;
                                }
                                else
                                {
                                    userPin = "";
                                    MessageBox.Show("口令验证失败！");
                                    return "";
                                }
                            }
                        }
                    }
                    // Dialog path when nothing was cached. As in SignData, a cancelled, empty or
                    // rejected PIN clears userPin and returns "".
                    if (notPw)
                    {
                        PinEntry.PinDialog Form2 = new PinEntry.PinDialog();
                        Form2.ShowDialog();
                        pins = Form2.GetPin();
                        if (Form2.exit == "1")
                        {
                            userPin = "";
                            return "";
                        }
                        else if (pins == "")
                        {
                            userPin = "";
                            MessageBox.Show("口令不能为空！");
                            return "";
                        }
                        else
                        {
                            if (certXObject.GetType().InvokeMember("Alvorio_Login", BindingFlags.InvokeMethod, null, certXObject, new object[] { certId, pins }).ToString() == "6")
                            {
                                userPin = pins;
                            }
                            else
                            {
                                userPin = "";
                                MessageBox.Show("口令验证失败！");
                                return "";
                            }
                        }
                    }
                    

                    result = certXObject.GetType().InvokeMember("Alvorio_ASCDecode", BindingFlags.InvokeMethod, null, certXObject, new object[] { certId, source }).ToString();
                }
            }
            catch (Exception e)
            {
                WriteLog(CABase.LogLevel.Error, "加密数据解密：" + e.Message + Environment.NewLine + "异常堆栈：" + e.StackTrace);
                result =  "";
            }
            return result;
        }

        /// <summary>
        /// 获取EpClient客户端JS，根据不同应用客户端不一致，需要特殊处理
        /// </summary>
        /// <returns></returns>
        public override StringBuilder EpClientJS()
        {
            // Builds a script block with three browser functions. getEpClientVer returns the
            // installed control's version, checkControl runs a fixed verification through the
            // control, and checkJSON reports whether the newer control is present. Each tries the
            // newer ActiveX ProgID first and the older one second, and only in the branch taken
            // when document.all is set.
            StringBuilder sbResult = new StringBuilder();
            string downLoadPath = "";
            if (HttpContext.Current != null)
            {
                // The current millisecond (0 to 999) goes into the query string, so the URL varies
                // between requests. Without an HTTP context the path stays "".
                downLoadPath = HttpContext.Current.Request.ApplicationPath + "/AxClientHuNan.exe?download=" + DateTime.Now.Millisecond + ".exe";
            }
            string issuer = GetIssuer();
            string setupFile = ConfigurationManager.AppSettings["EpClientSetup"];

            #region   JS
            // Everything appended from here on is literal script; no C# values are inserted into
            // it.
            sbResult.AppendLine("<script type=\"text/javascript\">");
            //获取本机已安装控件的版本
            sbResult.AppendLine("function getEpClientVer()");
            sbResult.AppendLine("{");
            sbResult.AppendLine("  var CAobj = null;");
            sbResult.AppendLine("  var epClientVer = null;");
            // document.all serves as the IE test; in any other browser getEpClientVer returns an
            // empty string.
            sbResult.AppendLine("  if(document.all)//IE");
            sbResult.AppendLine("    {");
            sbResult.AppendLine("     CAobj = new ActiveXObject('PKIActiveX.HBAPCloudUKey');//新证书");
            sbResult.AppendLine("        if(CAobj == null)//IE下未安装密码控件");  
            sbResult.AppendLine("         {");
            sbResult.AppendLine("            CAobj = new ActiveXObject('EpClient.EpClientObjCtrl');//旧证书");
            sbResult.AppendLine("            if(CAobj == null)//IE下未安装密码控件");  
            sbResult.AppendLine("             { ");
            sbResult.AppendLine("		        return null;");
            sbResult.AppendLine("             } ");
            sbResult.AppendLine("         }"); 
            sbResult.AppendLine("    }");
            sbResult.AppendLine("  else//非IE");
            sbResult.AppendLine("    { ");
            sbResult.AppendLine("       return '' ");
            sbResult.AppendLine("    } "); 
            sbResult.AppendLine("  if(document.all)//IE");
            sbResult.AppendLine("    {");
            // Asks whichever control object was created for its version.
            sbResult.AppendLine("      epClientVer = CAobj.Ver();");
            sbResult.AppendLine("    }");
            sbResult.AppendLine("  return epClientVer;"); 
            sbResult.AppendLine("}");

            //检测控件合法性
            sbResult.AppendLine("function checkControl()");
            // Returns false outside IE or when no control object was created, and true when the
            // control reports no version. Otherwise it asks the control to verify fixed data and
            // then tries a second fixed PKCS1Verify call; a truthy result from either returns
            // true.
            sbResult.AppendLine("{");
            sbResult.AppendLine("  var CAobj = null;");
            sbResult.AppendLine("  var epClientVer = null;");
            sbResult.AppendLine("  if(document.all)//IE");
            sbResult.AppendLine("    {");
            sbResult.AppendLine("     CAobj = new ActiveXObject('PKIActiveX.HBAPCloudUKey');//新证书");
            sbResult.AppendLine("        if(CAobj == null)//IE下未安装密码控件");  
            sbResult.AppendLine("         {");
            sbResult.AppendLine("            CAobj = new ActiveXObject('EpClient.EpClientObjCtrl');//旧证书");
            sbResult.AppendLine("            if(CAobj == null)//IE下未安装密码控件");  
            sbResult.AppendLine("             { ");
            sbResult.AppendLine("		        return false;");
            sbResult.AppendLine("             } ");
            sbResult.AppendLine("         }"); 
            sbResult.AppendLine("    }");
            sbResult.AppendLine("  else//非IE");
            sbResult.AppendLine("    { ");
            sbResult.AppendLine("       return false ");
            sbResult.AppendLine("    } "); 
            sbResult.AppendLine("  if(document.all)//IE");
            sbResult.AppendLine("    {");
            sbResult.AppendLine("      epClientVer = CAobj.Ver();");
            sbResult.AppendLine("    }");
            // A null version returns true before any verification runs.
            sbResult.AppendLine("  if (epClientVer == null)//非IE");
            sbResult.AppendLine("    { ");
            sbResult.AppendLine("      return true;");
            sbResult.AppendLine("    }");
            sbResult.AppendLine("  var sn = CAobj.GetCertSN();"); 
            // The certificate and signature literals go to the control exactly as written; the
            // first argument joins the key's serial with a fixed suffix.
            sbResult.AppendLine("  var rtn = CAobj.DataVerify(sn + '20090508', 'MIIGOzCCAyOgAwIBAgIQGGPIOD4Xsi/zwPzuyktZGzANBgkqhkiG9w0BAQsFADBVMQ4wDAYDVQQGEwVDaGluYTERMA8GA1UEChMIZXBvaW50Y2ExEzARBgNVBAsTCkVwb2ludCBDZW50MRgwFgYDVQQDEw93d3cuZXBvaW50LmNvbS5jbjAeFw0xMTA1MTYwMDAwMDBaFw0yMTA1MTYwMDAwMDBaMIGBMQ4wDAYDVQQGEwVDaGluYTERMA8GA1UEChMIZXBvaW50Y2ExEzARBgNVBAsTCkVwb2ludCBDZW50MR4wHAYDVQQLExVJbmRpdmlkdWFsLUJ1c2luZXNzLWczMS0wKwYDVQQDEyRFcG9pbnQgT3BlcmF0aW5nIENlcnRpZmljYXRlIEF1dGhvcml0eTCCASIwDQYJKoZIhvcNAQEBBQADggEPADCCAQoCggEBAOIgb4tK7BMLjGZkDRJM+7B5usC5ZH6PIt/9bqfojJDnQ/IlIhlZW3zjr13awdhfz7y38BvONEVY4E4fxiS7EdRk7mb8xjw0BLxlA0SK8Q/FEfAAhzm+YDqb/ynrP1JWGG05dYJ/lPEOvsMYfgykLuXIC7k/aTJZHc+fsdZpDA9A1eBJTIIbYdC2nex9+01lYuzSGPku2CNKDz/YCbvn1D1ik4je/Lxae6E0KGKpFaOU+jHIGs6+4T2bZVFv1g2W0JKaGc06drhK3WIua+KfDhd9FQ8DRaK4VucPWy57eYuAOYmBbexpNbxb2OLjq3rN+Csbwes/uIuaL65MlYJ4H+0CAwEAAaOBpTCBojAOBgNVHQ8BAf8EBAMCB4AwHQYDVR0OBBYEFPcNTOSUAmXpAC2k1fon3N3FxxqcMB8GA1UdIwQYMBaAFNtqIeMak+4tN+NkyOSir/HQrB/aMA8GA1UdEwEB/wQFMAMBAf8wOQYDVR0fBDIwMDAuoCygKoYmaHR0cDovL3RydXN0LmVwb2ludC5jb20uY24vY2EvY3JsL2NhLmNybDANBgkqhkiG9w0BAQsFAAOCAQEANxTpsb5pSgY1xBxumUGprMnpIPLLNmFXoJ3jT5UspFiF+krXqNXpC+vhUEa2+A5HWGC0NIl7YmEAXQUrsJFabGxX0ebXr2w/EjbsG3ZUfNSRLnNGD8MAum6n0OEHBszOKWv6ELLsyuCYB7E/YBNAiHygm1h3YZqt2CCi4pCsbSPyIqx/mE224jkrH+UKMggubksV0W9y8z0aCaS0ybQdElrrkUHqLMUgLDA23iuxus/1tOu1DL20sf+R9hU0NEa1yT7hOLdaXzEKZ78+YroCU3liii8w79Q2OVNRKsmeE412/Mkv50xLHvt5QWcK1TDON3Pzi/pD8RUmG/lAAd5h6g==', '103573744A9BF7AB2CC87D146B21EF16C47AB137657A91855122CFD8DCDB718805E8D705FF3A889DBEF868FF1B479F59A3375048379C649E87C8F31286244D9C4BC1A8E320AAEF24374F7D305E3BAF7F6D01C1C2522C60341120CB147FD97BB1FED363BD7898EA1B4B5A04F56F3C15EE72AB21950AFD5C130A34B14E0FB7915', 4);//新证书");
        sbResult.AppendLine("        if(rtn)//IE下未安装密码控件");  
        sbResult.AppendLine("         {");
        sbResult.AppendLine("             return true;"); 
        sbResult.AppendLine("         }"); 
        // Second attempt with fixed literals, reached only if the first returned a falsy value.
        sbResult.AppendLine("  var rtn = CAobj.PKCS1Verify('20090508103573744A9BF7AB2CC87D146B21EF16C47AB137657A91855122CFD8DCDB718805E8D705FF3A889DBEF868FF1B479F59A3375048379C649E87C8F31286244D9C4BC1A8E320AAEF24374F7D305E3BAF7F6D01C1C2522C60341120CB147FD97BB1FED363BD7898EA1B4B5A04F56F3C15EE72AB21950AFD5C130A34B14E0FB7915', '2F2F2F2F2F2F2F2F2F2F2F2F2F2F2F2F2F2F2F2F2F2F2F2F2F2F2F2F2F2F2F2F2F2F2F2F2F2F2F2F2F2F2F2F2F2F2F2F2F2F2F2F2F2F2F2F2F2F2F4A3470567A4878614B7A6C32745A665834342F363473355A623463527A4C66634458415371624B54312F39636D376D6A6949796E6C416A344C4A53484B563176654C34586F4C525372304D6F597141726B5734724C746D37353470624C335A52577672594E6C744A4B6147633054723064696130725A59367247333467324E3034305672684255514B7A796E6C7173704550554C734D6F48342F45436977304F366C794179352F32746D535A4863362B783159616D735050514E5535455355474844776259717651386A616B725376364F2F6A4A7571492B7545566D417A586E6C523078532F3879742B582F4A7573584751503969486A446A4F37424D677A4F537244775749684D6D323252676D78304438586669385635464148305857753176414F5574783258694C7634457642474C70667552546C356631667A4C616F4A534E774b3A4A3470567A4878614B7A6C32745A665834342F363473355A623463527A4C66634458415371624B54312F39636D376D6A6949796E6C416A344C4A53484B563176654C34586F4C525372304D6F597141726B5734724C746D37353470624C335A52577672594E6C744A4B6147633054723064696130725A59367247333467324E3034305672684255514B7A796E6C7173704550554C734D6F48342F45436977304F366C794179352F32746D535A4863362B783159616D735050514E5535455355474844776259717651386A616B725376364F2F6A4A7571492B7545566D417A586E6C523078532F3879742B582F4A7573584751503969486A446A4F37424D677A4F537244775749684D6D323252676D78304438586669385635464148305857753176414F5574783258694C7634457642474C70667552546C356631667A4C616F4A534E774B3D0D0A293804');//新证书");
        sbResult.AppendLine("  if(rtn)//IE下未安装密码控件");  
        sbResult.AppendLine("    {");
        sbResult.AppendLine("        return true;");
        sbResult.AppendLine("    }");
        sbResult.AppendLine("  return false;"); 
        sbResult.AppendLine("}");

        // Returns true in any non-IE browser; in IE, returns true when the newer control object is
        // created.
        sbResult.AppendLine("function checkJSON()");
        sbResult.AppendLine("{");
        sbResult.AppendLine("  var CAobj = null;");
        sbResult.AppendLine("  var epClientVer = null;");
        sbResult.AppendLine("  if(document.all)//IE");
        sbResult.AppendLine("    {");
        sbResult.AppendLine("     CAobj = new ActiveXObject('PKIActiveX.HBAPCloudUKey');//新JSON工具控件判断");
        sbResult.AppendLine("        if(CAobj == null)//IE下未安装密码控件");  
        sbResult.AppendLine("         {");
        sbResult.AppendLine("            return false;");
        sbResult.AppendLine("         }");
        sbResult.AppendLine("    }");
        sbResult.AppendLine("  else");
        sbResult.AppendLine("    { ");
        sbResult.AppendLine("       return true;");
        sbResult.AppendLine("    } "); 
        sbResult.AppendLine("  return true;"); 
        sbResult.AppendLine("}");
        sbResult.AppendLine("</script>");
        #endregion
        return sbResult;
        }

        /// <summary>
        /// 获取EpClient客户端ActiveX控件，根据不同应用客户端不一致，需要特殊处理
        /// </summary>
        /// <returns></returns>
        public override StringBuilder EpClientObj()
        {
            // Returns fixed markup: two line breaks and an empty hidden span, with no object tag.
            StringBuilder sbResult = new StringBuilder();
            #region 本机测试模式，使用如下
            sbResult.AppendLine("<br><br>");
            sbResult.AppendLine("<span style=\"display:none;\">");
            sbResult.AppendLine("</span>");
            #endregion
            return sbResult;
        }
        public override StringBuilder EpClientJS4JS()
        {
            //旧证书的数字签名控件安装
            StringBuilder sbResult = new StringBuilder();

            // The returned script sends the browser to the old-control installer under the
            // application path; without an HTTP context the path starts at "/oldControl".
            string downLoadPath = (HttpContext.Current != null ? HttpContext.Current.Request.ApplicationPath : "") + "/oldControl/EpClientOld.exe";
            sbResult.AppendLine("<script type=\"text/javascript\">");
            sbResult.AppendLine("  window.location = '" + downLoadPath + "'; "); 
            sbResult.AppendLine("</script>");
            return sbResult;
        }

        /// <summary>
        /// 获取客户端控件的证书序列号
        /// </summary>
        /// <returns></returns>
        public override string EpClientAxdName()
        {
            // No control name is reported for this provider.
            return "";

        }
        /// <summary>
        /// 检查数字签名证书密码
        /// </summary>
        /// <param name="pin">证书密码</param>
        /// <returns>返回码：
        ///     0：数字证书未安装
        ///     1：验证成功
        ///     2：验证失败
        /// </returns>
        public override int CheckUserPin(string pin)
        {
            // Checks a PIN against whichever certificate type is present, after replacing
            // certCollection and reloading the signing certificate. With no certificate found, a
            // separate COM instance lists certificates, sets certId and logs in: "6" caches the
            // PIN and returns 1, anything else returns 0. With one found, it sets isNewCert and
            // asks the DocEdit control, returning that code unchanged. Exceptions return 2.
            object certX = null;
            try
            {
                //加载签名证书
                //获取证书list
                certCollection = new CertificateCollectionXClass();
                LoadSigningCert();
                if (signCertificate == null)
                {
                    // Only an old certificate needs the old EpCertX control.
                    certX = Activator.CreateInstance(NorvoBex.ComFunction.GetTypeFromCLSID(new Guid("00000000-0000-0000-0000-000000000000")));
                    certX.GetType().InvokeMember("EpCertXInit", BindingFlags.InvokeMethod, null, certX, new object[0]);
                    string signcertList = certX.GetType().InvokeMember("Alvorio_SignListCert", BindingFlags.InvokeMethod, null, certX, new object[0]).ToString();
                    // Same "/id:" extraction as in CertInit.
                    certId = signcertList.Substring(signcertList.IndexOf("/id:") + 4, signcertList.Length - signcertList.IndexOf("/id:") - 4);
                    if (certX.GetType().InvokeMember("Alvorio_Login", BindingFlags.InvokeMethod, null, certX, new object[] { certId, pin }).ToString() == "6")
                    {
                        userPin = pin;
                        return 1;
                    }
                    else
                    {
                        return 0;
                    }
                }
                else
                {
                    //签名操作
                    AxIWEBOALib.AxDocEdit docEdit = null;
                    Form form = null;
                    isNewCert = true;
                    try
                    {
                        //一。将数字证书的USBKEY插入客户端计算机
                        //二。在客户端计算机上使用DocEdit.ocx控件
                        //2.1先使用AxDocEdit.ocx来创建此控件的全局实例。

                        docEdit = new AxIWEBOALib.AxDocEdit();
                        // The control wrapper is added to a new Form between BeginInit and EndInit
                        // before CheckUserPin is called. The Form is never shown.
                        form = new Form();
                        ((ISupportInitialize)docEdit).BeginInit();
                        form.Controls.Add(docEdit);
                        ((ISupportInitialize)docEdit).EndInit();
                        //2.2使用DocEdit.ocx中的CheckUserPIN()方法来验证USBKEY中是否插入正确的数字证书，这将确保USBKEY使用合法化。
                        int rtn = docEdit.CheckUserPin(28, pin, "");
                        // Only a return of 1 caches the PIN.
                        if (rtn == 1)
                        {
                            userPin = pin;
                        }
                        return rtn;
                    }
                    catch (Exception e)
                    {
                        WriteLog(CABase.LogLevel.Error, "检查数字签名证书密码时出错：" + e.Message + Environment.NewLine + "异常堆栈：" + e.StackTrace);
                        return 2;
                    }
                    finally
                    {
                        // Closes the host form and disposes the wrapper even when CheckUserPin
                        // throws.
                        if (form != null)
                        {
                            form.Close();
                        }
                        docEdit.Dispose();
                    }
                }
            }
            catch (Exception e)
            {
                ShowLog("检查数字签名证书密码时出错：" + e.Message + Environment.NewLine + "异常堆栈：" + e.StackTrace);
                // Outer failures (collection creation, COM lookup or login) are reported through
                // ShowLog instead of WriteLog, and also return 2.
                return 2;
            }
            finally 
            {
                certX = null;
            }
        }

        /// <summary>
        /// 返回证书类型
        /// </summary>
        /// <returns></returns>
        public override int GetCerType()
        {
            // Fixed value, whatever certificate is loaded.
            return 1;
        }

        /// <summary>
        /// 获取证书的相关信息，以字典列表的方式返回，包括：证书拥有者，证书颁发商，电子印章编号
        /// </summary>
        /// <returns></returns>
        public override Dictionary<string, string> T_SignInfo()
        {
            // Fixed values: the owner and issuer entries hold the same built-in name, and the seal
            // number is empty. Nothing is read from a certificate.
            return new Dictionary<string, string>() {
                {"o","广东省电子商务认证有限公司"}, //证书拥有者
                {"signer","广东省电子商务认证有限公司"},  //证书颁发商
                {"sn",""}}; //电子印章编号
        }

        /// <summary>
        /// 返回证书设备序列号
        /// </summary>
        /// <returns></returns>
        public override string GetDeviceNum()
        {
            // Returns the key device's serial number. Like CheckUserPin, it first replaces
            // certCollection and reloads the signing certificate. With no signing certificate, a
            // new COM instance lists certificates, sets certId and asks for info item 520. With
            // one, it sets isNewCert and asks a new CertXClass for device serial 0. Empty or
            // failed lookups return "".
            object certX = null;
            try
            {
                certCollection = new CertificateCollectionXClass();
                LoadSigningCert();
                if (signCertificate == null)
                {
                    // Only an old certificate needs the old EpCertX control.
                    certX = Activator.CreateInstance(NorvoBex.ComFunction.GetTypeFromCLSID(new Guid("00000000-0000-0000-0000-000000000000")));
                    certX.GetType().InvokeMember("EpCertXInit", BindingFlags.InvokeMethod, null, certX, new object[0]);
                    string signcertList = certX.GetType().InvokeMember("Alvorio_SignListCert", BindingFlags.InvokeMethod, null, certX, new object[0]).ToString();
                    certId = signcertList.Substring(signcertList.IndexOf("/id:") + 4, signcertList.Length - signcertList.IndexOf("/id:") - 4);
                    string result = certX.GetType().InvokeMember("Alvorio_GetCertInfo", BindingFlags.InvokeMethod, null, certX, new object[] { certId, 520 }).ToString();
                    if (!string.IsNullOrEmpty(result))
                    {
                        return result;
                    }
                    else
                    {
                        return "";
                    }
                }
                else
                {
                    isNewCert = true;
                    try
                    {
                        return new HSICCERTXLib.CertXClass().Alvorio_GetDevSN(0).ToString();
                    }
                    catch (Exception e)
                    {
                        // Failures on the new path are logged through WriteLog, while the outer
                        // catch reports through ShowLog; both return "".
                        WriteLog(CABase.LogLevel.Error, "检查数字签名证书密码时出错：" + e.Message + Environment.NewLine + "异常堆栈：" + e.StackTrace);
                        return "";
                    }
                    finally
                    {

                    }

                }
            }
            catch (Exception e)
            {
                ShowLog("检查数字签名证书密码时出错：" + e.Message + Environment.NewLine + "异常堆栈：" + e.StackTrace);
                return "";
            }
            finally
            {
                certX = null;
            }
        }

        /// <summary>
        /// 是否需要Root验证
        /// </summary>
        /// <returns></returns>
        public override bool NeedRootCheck()
        {
            // Fixed false, whatever certificate is loaded.
            return false;
        }

        /// <summary>
        /// 读取注册表中保存的证书口令并解密
        /// </summary>
        /// <param name="deviceNum">设备序列号</param>
        /// <returns>口令，读取失败返回空</returns>
        public static string ReadStoredPin(string deviceNum)
        {
            // Reads the encrypted PIN stored under registryPath for this device number and
            // decrypts it with ComFunction.Decrypt3DES. The key text is the device number padded
            // with '0' and cut to eight characters: "AB12" becomes "AB120000", and "ABCDEFGHIJ"
            // becomes "ABCDEFGH". A missing value returns "" without decrypting, and any
            // exception, such as a failed decryption or a refused registry open, also returns "".
            try
            {
                string stored = ReadRegistryValue(Registry.CurrentUser, registryPath, deviceNum);
                if (stored != "")
                {
                    return ComFunction.Decrypt3DES(stored, deviceNum.PadRight(8, '0').Substring(0, 8));
                }
                return "";
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// 读取注册表值
        /// </summary>
        /// <param name="rootKey">根键</param>
        /// <param name="subKey">子键路径</param>
        /// <param name="name">值名称</param>
        /// <returns>值，不存在返回空</returns>
        public static string ReadRegistryValue(RegistryKey rootKey, string subKey, string name)
        {
            // Returns the text of the named value under rootKey\subKey, or "" when the subkey does
            // not exist. The subkey is opened with write access, so a key the user may only read
            // makes OpenSubKey throw, and this method does not catch that. When the value is
            // absent, GetValue returns null, ToString throws, and the empty catch leaves "".
            string value = "";
            RegistryKey key = rootKey.OpenSubKey(subKey, true);
            if (key != null)
            {
                try
                {
                    value = key.GetValue(name).ToString();
                }
                catch (Exception)
                {
                }
            }
            return value;
        }

        #endregion
    }
}
