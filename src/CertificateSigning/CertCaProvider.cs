/*
 * Signs and verifies data with a certificate from the local certificate store, and reports details
 * of that certificate. Every signing or reading call first rebuilds the certificate collection
 * with GetCertColleciton and then LoadCertfile. That rebuild configures the directory-service
 * objects, prefers SM2 certificates and falls back to RSA, and stamps the cached user PIN on each
 * certificate; the first certificate (index 0) is then used. The PIN is kept in m_strUserPIN and
 * filled either by CheckUserPin after a trial signature or by GetUserPin from an encrypted
 * registry value or a PIN dialog. Other methods emit HTML object and script tags for browser
 * plugins, and several getters return empty strings.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Web;
using System.IO;
using NorvoBex;
using PinEntry;
using CaAbstractions;

namespace CertificateSigning
{
    /// <summary>
    /// Each instance holds one certificate collection, one selected index and one cached PIN, and
    /// most methods overwrite these shared fields, so the order of calls on an instance matters.
    /// </summary>
    internal class CertCaProvider : CaProviderBase
    {
        /// <summary>
        /// COM object created by CAInit from a fixed CLSID; it stays null until CAInit succeeds.
        /// </summary>
        private object m_CertMgr;
        /// <summary>
        /// Cached PIN, starting as "" in the constructor; GetUserPin treats "" as not yet known.
        /// LoadCertfile copies this value to every certificate, so it must be set before loading
        /// for the PIN to reach the certificates.
        /// </summary>
        private string m_strUserPIN;
        /// <summary>
        /// Position of the current certificate in m_CertCollection; each successful load resets it
        /// to 0, so the first certificate is the one used for signing, serial number and name.
        /// </summary>
        private int m_nIndex;
        private HBCAPDFSEALOCX.PdfViewer m_PdfViewer;
        /// <summary>
        /// Replaced by a new object on every GetCertColleciton call, which discards the earlier
        /// loaded list and any PINs set on its certificates.
        /// </summary>
        private UCAPICOMLib.CertificateCollectionXClass m_CertCollection;
        /// <summary>
        /// Configured by InitDSConfig with the same server settings as aUserCert.
        /// </summary>
        private SVS_S_SDK_COMLib.CSVS_S_SDK aScoreCert;
        private SVS_S_SDK_COMLib.CSVS_S_SDK aUserCert;
        /// <summary>
        /// Scratch certificate shared by DataVerify, CheckUserPin, GetCertSN and GetCertUnitName;
        /// each of them overwrites it.
        /// </summary>
        private UCAPICOMLib.CertificateXClass m_iCert;
        /// <summary>
        /// Path of the file whose presence enables the stored-PIN lookup in GetUserPin; it is set
        /// in the constructor.
        /// </summary>
        private string m_strPath;
        private string[] m_sArray;
        /// <summary>
        /// Registry path under the current user's hive where GetStoredPin looks for an encrypted
        /// PIN stored under the device number as the value name.
        /// </summary>
        public static string registryKeyPath = "Software\\CertSigning\\Convenient";

        #region CaProviderBase 的实现
        #region 外部方法

        #region 类型，初始化
        /// <summary>
        /// 用来判断是那种设备签章
        /// </summary>
        /// <returns></returns>
        public override int CAType()
        {
            
            // Fixed provider-type code returned to callers; it does not depend on any state.
            return 375;
        }

        /// <summary>
        ///初始化
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        public override int CAInit(int d)
        {
            // Returns 1 when the type lookup and instance creation succeed and 0 when either
            // throws; the error is logged, not rethrown.
            try
            {
                Type certmgr = NorvoBex.ComFunction.GetTypeFromCLSID(new Guid("{898B3B39-BD24-4DE8-9D2C-C5CFE3B02E11}"));
                m_CertMgr = Activator.CreateInstance(certmgr);
            }
            catch (Exception exp)
            {
                WriteLog(CABase.LogLevel.Error, "调用文派CA驱动失败：" + exp.Message + Environment.NewLine + "错误堆栈信息：" + exp.StackTrace);
                return 0;
            }
            return 1;
        }
        /// <summary>
        /// Returns 1 only when both the collection setup and the load succeed; a failed step shows
        /// a message box and returns 0, and an exception is logged and returns 0. The order is
        /// required because LoadCertfile works on the collection that GetCertColleciton creates.
        /// </summary>
        public override int CertInit(int d, string e, string i)
        {
            try
            {
                string m;
                //获取证书集合
                if (!GetCertColleciton(out m))
                {
                    System.Windows.Forms.MessageBox.Show("获取证书列表失败：" + m);
                    return 0;
                }
                //加载证书列表集合
                if (!LoadCertfile(out m))
                {
                    System.Windows.Forms.MessageBox.Show("加载证书列表集合失败：" + m);
                    return 0;
                }
                else 
                {
                    m_nIndex = 0;
                }
            }
            catch (Exception em)
            {
                WriteLog(CABase.LogLevel.Error, "加载本地证书异常：" + em.Message + Environment.NewLine + "错误堆栈信息：" + em.StackTrace);
                return 0;
            }
            return 1;
        }

        /// <summary>
        /// 加载用户证书集合
        /// </summary>
        /// <param name="ErrMsg"></param>
        /// <returns></returns>
        private bool LoadCertfile(out string ErrMsg)
        {
            bool bRet = false;
            ErrMsg = string.Empty;
            m_CertCollection.CF_CertAlg = "";
            try //加载证书
            {
                //证书算法设定为SM2
                m_CertCollection.CF_CertAlg = "SGD_SM2";
                // This first load with the SM2 filter only tests whether any SM2 certificate
                // exists; its return code is not checked.
                m_CertCollection.Load();
                //没有SM2证书时，再设定证书算法为RSA
                if (m_CertCollection.Size == 0)
                {
                    m_CertCollection.CF_CertAlg = "SGD_RSA";
                }
                // The second load uses the chosen algorithm: SM2 again when the first load found
                // certificates, RSA otherwise. A non-zero return is an error, and the library's
                // code and text are put into ErrMsg.
                if (m_CertCollection.Load() != 0)
                {
                    ErrMsg = string.Format("加载证书集合出错：\r\n\r\n错误码：{0}，错误描述：{1}", m_CertCollection.LastError.ToString(), m_CertCollection.ErrorString);
                    return bRet;
                }
                // An empty collection after both tries means there is no signing certificate of
                // either algorithm; this is reported as a failure rather than as an empty success.
                if (m_CertCollection.Size == 0)
                {
                    ErrMsg = "未找到有效证书\r\n请检查是否存在证书，并将其保存在IE个人证书目录中";
                    return bRet;
                }
                //给每个证书设置用户PIN码
                for (int i = 0; i < m_CertCollection.Size; i++)
                {
                    ((UCAPICOMLib.CertificateXClass)m_CertCollection.GetAt(i)).setUserPIN(m_strUserPIN);
                }
                // Reached only when the collection holds at least one certificate and each
                // certificate has received the cached PIN, which may be "".
                bRet = true;
            }
            catch (Exception exp)
            {
                ErrMsg = exp.Message;
                bRet = false;
            }
            return bRet;
        }
        #endregion

        #region 设备信息
        /// <summary>
        /// 获取产品的信息
        /// </summary>
        /// <returns></returns>
        public override string[] GetProgID()
        {
            // Returns the array built in the constructor: an empty first entry and a fixed second
            // identifier.
            return m_sArray;
        }

        #endregion

        /// <summary>
        /// 初始化证书集合
        /// </summary>
        /// <param name="ErrMsg"></param>
        /// <returns></returns>
        private bool GetCertColleciton(out string ErrMsg)
        {
            bool bRet = false;
            ErrMsg = string.Empty;
            try
            {
                // A new collection object is created on every call. The key-usage and
                // crypto-interface filters are set here, before InitDSConfig runs, and the actual
                // loading is left to LoadCertfile.
                m_CertCollection = new UCAPICOMLib.CertificateCollectionXClass();
                m_CertCollection.CF_KeyUsage = 0x20;//签名证书
                m_CertCollection.CryptoInterface = 1;

                //初始化目录服务
                if (!InitDSConfig(out ErrMsg))
                {

                    // The ErrMsg set by InitDSConfig is passed through unchanged.
                    return bRet;
                }
                bRet = true;
            }
            catch (Exception exp)
            {
                bRet = false;
                ErrMsg = exp.Message;

            }
            return bRet;
        }
        /// <summary>
        /// Configures two directory-service SDK objects with the same server, port, base DN and
        /// timeout. A non-zero return from SOF_SetServerInfo counts as failure, and the second
        /// object is configured only if the first one succeeded. Returns true only when both calls
        /// return 0.
        /// </summary>
        private bool InitDSConfig(out string ErrMsg)
        {
            bool bRet = false;
            ErrMsg = string.Empty;
            //初始化目录服务
            aScoreCert = new SVS_S_SDK_COMLib.CSVS_S_SDKClass();
            string szIP1 = "203.0.113.10";
            // The port and timeout are parsed from string literals with Convert.ToInt32, giving
            // 389 and 20.
            int iPort1 = Convert.ToInt32("389");
            string szBaseDN1 = "dc=hebca,dc=org";
            int iTimeout1 = Convert.ToInt32("20");
            if (aScoreCert.SOF_SetServerInfo(szIP1, iPort1, szBaseDN1, iTimeout1) != 0)
            {
                ErrMsg = "初始化证书服务错误。";
                return false;
            }

            aUserCert = new SVS_S_SDK_COMLib.CSVS_S_SDKClass();
            string szIP2 = "203.0.113.10";
            int iPort2 = Convert.ToInt32("389");
            string szBaseDN2 = "dc=hebca,dc=org";
            int iTimeout2 = Convert.ToInt32("20");

            if (aUserCert.SOF_SetServerInfo(szIP2, iPort2, szBaseDN2, iTimeout2) != 0)
            {
                ErrMsg = "初始化证书服务错误。";
                return false;
            }
            bRet = true;
            return bRet;
        }
        #endregion

        #region 证书相关
        /// <summary>
        /// 获取证书内容
        /// </summary>
        /// <returns></returns>
        public override string GetCertConext()
        {
            string ErrMsg;
            try
            {
                //获取证书集合
                if (!GetCertColleciton(out ErrMsg))
                {
                    System.Windows.Forms.MessageBox.Show("获取证书列表失败：" + ErrMsg);
                }
                //加载证书列表集合
                else if (!LoadCertfile(out ErrMsg))
                {
                    System.Windows.Forms.MessageBox.Show("加载证书列表集合失败：" + ErrMsg);
                }
                else 
                {
                    m_nIndex = 0;
                }

                #region 获取证书
                // When both loading steps succeed, m_nIndex is 0 and this is the first
                // certificate; otherwise the index left by earlier calls is used on whatever
                // collection exists.
                UCAPICOMLib.CertificateXClass cert = (UCAPICOMLib.CertificateXClass)m_CertCollection.GetAt(m_nIndex);
                if (cert == null)
                {
                    ShowLog("请选择证书！");
                    return "";
                }
                // Returns the certificate's Content property as the library supplies it; a null
                // certificate or any exception gives "".
                return cert.Content;
                #endregion
            }
            catch (Exception e)
            {
                ShowLog("异常：" + e.Message + Environment.NewLine + "错误堆栈信息：" + e.StackTrace);
                return "";
            }
        }

        /// <summary>
        /// 获取证书加密公钥
        /// </summary>
        /// <returns></returns>
        public override string GetCertEncrypt()
        {
            try
            {
                // Always returns an empty string; no certificate is read.
                return "";
            }
            catch (Exception e)
            {
                ShowLog("获取证书公钥异常：" + e.Message + Environment.NewLine + "错误堆栈信息：" + e.StackTrace);
                return "";
            }
        }

        /// <summary>
        /// 获取证书DN
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        public override string GetCertDN(string d)
        {
            try
            {
                // Always returns an empty string whatever d holds.
                return "";
            }
            catch (Exception e)
            {
                ShowLog("获取证书DN异常：" + e.Message + Environment.NewLine + "错误堆栈信息：" + e.StackTrace);
                return "";
            }
        }

        /// <summary>
        /// 获取证书有效期
        /// </summary>
        /// <returns></returns>
        public override string GetCertValidDate()
        {
            try
            {
                // Always returns an empty string; no validity dates are read.
                return "";
            }
            catch (Exception e)
            {
                ShowLog("获取证书有效期异常：" + e.Message + Environment.NewLine + "错误堆栈信息：" + e.StackTrace);
                return "";
            }
        }

        /// <summary>
        /// 获取加密私钥
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public override string GetEncryptSK(string d,string e)
        {
            // Always returns an empty string for any d and e.
            return "";
        }
        #endregion

        #region 签名相关
        /// <summary>
        /// 数据签名
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public override string SignData(string d, short e)
        {
            try
            {
                #region 读取证书列表加载证书
                string ErrMsg;
                //获取证书集合
                if (!GetCertColleciton(out ErrMsg))
                {
                    System.Windows.Forms.MessageBox.Show("获取证书列表失败：" + ErrMsg);
                }
                //加载证书列表集合
                else if (!LoadCertfile(out ErrMsg))
                {
                    System.Windows.Forms.MessageBox.Show("加载证书列表集合失败：" + ErrMsg);
                }
                else 
                {
                    m_nIndex = 0;
                }
                #endregion

                #region 获取证书
                // Uses the same reload as GetCertConext, so each signature comes from the freshly
                // loaded first certificate with the PIN that was cached at load time.
                UCAPICOMLib.CertificateXClass cert = (UCAPICOMLib.CertificateXClass)m_CertCollection.GetAt(m_nIndex);
                if (cert == null)
                {
                    System.Windows.Forms.MessageBox.Show("请选择证书！");
                    return "";
                }
                // The PIN is set again directly on the chosen certificate before signing.
                cert.UserPIN = m_strUserPIN;//设置用户PIN码
                #endregion
                #region 计算
                // Produces a PKCS#7 string over d, passing the library option value 1.
                string signature = cert.PKCS7String(d, 1);
                // A null or empty signature counts as failure: a message box is shown and "" is
                // returned. An exception is shown through ShowLog together with the input data.
                if (string.IsNullOrEmpty(signature))
                {
                    System.Windows.Forms.MessageBox.Show("数字签名失败，请检查USBKey是否插好，并找到该证书！");
                    return "";
                }
                return signature;
                #endregion
            }
            catch (Exception exp)
            {
                ShowLog("异常：" + exp.Message + Environment.NewLine + "错误堆栈信息：" + exp.StackTrace + Environment.NewLine + d);
                return "";
            }
        }

        /// <summary>
        /// 签名验证
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        /// <param name="i"></param>
        /// <param name="o"></param>
        /// <param name="p"></param>
        /// <param name="t"></param>
        /// <param name="a"></param>
        /// <returns></returns>
        public override string DataVerify(string d, string e, string i, short o, string p, short t, short a)
        {
            try
            {
                #region 读取证书列表加载证书
                string ErrMsg;
                //获取证书集合
                if (!GetCertColleciton(out ErrMsg))
                {
                    System.Windows.Forms.MessageBox.Show("获取证书列表失败：" + ErrMsg);
                }
                //加载证书列表集合
                else if (!LoadCertfile(out ErrMsg))
                {
                    System.Windows.Forms.MessageBox.Show("加载证书列表集合失败：" + ErrMsg);
                }
                else 
                {
                    m_nIndex = 0;
                }
                #endregion
                // A fresh certificate object performs the check, so the loaded collection does not
                // affect the result. PKCS7Verify receives d and i; a return of 0 yields _Recode,
                // and any other value or an exception yields _ErrorCode.
                m_iCert = new UCAPICOMLib.CertificateXClass();
                if (m_iCert.PKCS7Verify(d, i) == 0)
                {
                    return _Recode;
                }
                return _ErrorCode;
            }
            catch (Exception exp)
            {
                ShowLog("异常：" + exp.Message + Environment.NewLine + "错误堆栈信息：" + exp.StackTrace + Environment.NewLine + d + Environment.NewLine + e + Environment.NewLine + i);
                return _ErrorCode;
            }
        }
        #endregion

        #region 下载驱动插件
        /// <summary>
        /// 获取控件代码块
        /// </summary>
        /// <returns></returns>
        public override StringBuilder EpClientJS()
        {
            // Builds two HTML object tags for browser plugins, each with its CLSID, cab codebase
            // and parameters; the caller embeds the returned text in a page.
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("<object id=\"GHSignAndSealCtl\" classid=\"clsid:ED7BFB78-AC62-4936-BEC5-3F15C1577833\" codebase=\"GHSignAndSeal.CAB#version=1.0.0.1\" style=\"LEFT: 0px; TOP: 0px\"  height=\"0\" width=\"0\" viewastext>");
            sb.AppendLine("	<param name=\"_ExtentX\" value=\"9790\">");
            sb.AppendLine("	<param name=\"_ExtentY\" value=\"1111\">");
            sb.AppendLine("<Param Name=\"COMPONENTSOURCE\" Value=\"URL=http://203.0.113.1:8090/GHSignAndSeal/sign_ep.cab,http://203.0.113.2:8090/GHSignAndSeal/sign_ep.cab\"> ");
            sb.AppendLine("</object>");

            sb.AppendLine("<object id=\"epDevicePlugin\" classid=\"clsid:D1F030C0-99E8-4480-9C72-F0E4382A09F3\" codebase=\"EpDevicePlugin_new.cab#version=8.0.1.6\" height=0 width=0 viewastext style=\"LEFT: 0px; TOP: 0px\">");
            sb.AppendLine("	<param name=\"BuildVersion\" value=\"11848\">");
            sb.AppendLine("	<param name=\"MinimumVersion\" value=\"\">");
            sb.AppendLine("	<param name=\"FileSize\" value=\"129 KB\">");
            sb.AppendLine("	<param name=\"RequestEntry\" value=\"http://203.0.113.1:8090/AlvorioService/plugin/EpServices.asmx?wsdl\">");
            // The count of 2 matches the two entries that follow, DownLoadEntry and
            // DownLoadEntry1.
            sb.AppendLine("	<param name=\"DownLoadEntryCount\" value=\"2\">");
            sb.AppendLine("	<param name=\"DownLoadEntry\" value=\"http://203.0.113.2:8090/AlvorioService/plugin/EpServices.asmx?wsdl\">");
            sb.AppendLine("	<param name=\"DownLoadEntry1\" value=\"http://203.0.113.1:8090/AlvorioService/plugin/EpServices.asmx?wsdl\">");
            // NekoPath and NekoVersion repeat the cab file and version given in this tag's
            // codebase attribute, so changing one means changing the other.
            sb.AppendLine("	<param name=\"NekoPath\" value=\"EpDevicePlugin_new.cab\">");
            sb.AppendLine("	<param name=\"NekoVersion\" value=\"8.0.1.6\">");
            sb.AppendLine("	<param name=\"CompressType\" value=\"1\">");
            sb.AppendLine("</object>");
            return sb;
        }
        /// <summary>
        /// 获取控件代码块
        /// </summary>
        /// <returns></returns>
        public override StringBuilder EpClientObj()
        {
            // Returns an empty builder.
            StringBuilder sb = new StringBuilder();
            return sb;
        }
        /// <summary>
        /// 获取控件中引用的js文件路径
        /// </summary>
        /// <returns></returns>
        public override StringBuilder EpClientJS4JS()
        {
            StringBuilder sb = new StringBuilder();
            // Builds the script root from the application path, trimming any trailing '/' first:
            // the root "/" gives "/resources/js/" and "/app" gives "/app/resources/js/". This
            // needs an active HTTP request because it reads HttpContext.Current.
            string strRoot = HttpContext.Current.Request.ApplicationPath.TrimEnd('/') + "/resources/js/";
            sb.AppendLine("<script type=\"text/javascript\" language=\"javascript\" src=\"" + strRoot + "eptools.min.js\"></script>");
            sb.AppendLine("<script type=\"text/javascript\" language=\"javascript\" src=\"" + strRoot + "epmessage.js\"></script>");
            sb.AppendLine("<script type=\"text/javascript\" language=\"javascript\" src=\"" + strRoot + "epencrypt.js\"></script>");
            return sb;
        }
        /// <summary>
        ///  获取插件名称
        /// </summary>
        /// <returns></returns>
        public override string EpClientAxdName()
        {
            // Always returns an empty string.
            return "";
        }
        #endregion
        #endregion
        /// <summary>
        /// 验证Pin码
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        public override int CheckUserPin(string d)
        {
            try
            {
                // Uses the certificate at m_nIndex in the collection loaded earlier, so CertInit
                // or a signing call must have built m_CertCollection first.
                m_iCert = (UCAPICOMLib.CertificateXClass)m_CertCollection.GetAt(m_nIndex);
                if (m_iCert == null)
                {
                    System.Windows.Forms.MessageBox.Show("请选择证书！");
                }
                m_iCert.UserPIN = d;
                // Checks the PIN by signing the fixed text "test" with it. An empty signature
                // returns 0, a successful one caches the PIN and returns 1, and any exception is
                // logged and returns 2.
                string signature = m_iCert.PKCS7String("test", 1);
                if (signature == "")
                {
                    return 0;
                }
                else
                {
                    // Only a PIN that produced a signature is cached, so later loads pass it to
                    // every certificate.
                    m_strUserPIN = d;
                    m_iCert.setUserPIN(m_strUserPIN);
                    return 1;
                }
            }
            catch (Exception ex)
            {
                WriteLog(CABase.LogLevel.Error, "验证Pin码：" + ex.Message + Environment.NewLine + "错误堆栈信息：" + ex.StackTrace);
                return 2;
            }
        }
        /// <summary>
        /// 获取用户Pin码
        /// </summary>
        /// <returns></returns>
        public string GetUserPin()
        {
            #region 免密处理
            try
            {
                // Storage and the user are consulted only while the cached PIN is ""; once it is
                // set, it is returned directly on every later call.
                if (m_strUserPIN == "")
                {
                    // The stored-PIN lookup runs only when the file at m_strPath exists; the
                    // file's contents are not read here.
                    if (File.Exists(m_strPath))
                    {
                        string strDeviceNum = GetDeviceNum();
                        // A null device number ends the lookup with "", and no dialog is shown.
                        if (strDeviceNum == null)
                        {
                            return "";
                        }
                        m_strUserPIN = GetStoredPin(strDeviceNum);
                        if (!string.IsNullOrEmpty(m_strUserPIN))
                        {
                            return m_strUserPIN;
                        }
                    }
                    // Reached when the file is missing or no stored PIN is found; the result of
                    // the modal dialog becomes the cached PIN, which may be "".
                    PinDialog paseForm = new PinDialog();
                    paseForm.ShowDialog();
                    m_strUserPIN = paseForm.GetPin();

                }
                return m_strUserPIN;
            }
            catch (Exception)
            {
                // Any exception gives "" and leaves the cached PIN as it was at that point.
                return "";
            }
            #endregion
        }
        /// <summary>
        /// 获取密码
        /// </summary>
        /// <returns></returns>
        public static string GetStoredPin(string equNuber)
        {
            #region 免密处理
            try
            {
                // Reads the value named after the device number; an empty result means nothing is
                // stored, and "" is returned.
                string strPwd = ReadRegistryValue(Registry.CurrentUser, registryKeyPath, equNuber);
                if (strPwd != "")
                {
                    // The key argument is the device number padded with '0' to at least 8
                    // characters and then cut to 8: "AB12" becomes "AB120000" and "1234567890"
                    // becomes "12345678". A decryption exception is caught and yields "".
                    return ComFunction.Decrypt3DES(strPwd, equNuber.PadRight(8, '0').Substring(0, 8));
                }
                return "";
            }
            catch (Exception)
            {
                return "";
            }
            #endregion
        }
        public override string GetCertSN()
        {
            try
            {
                // Reads the serial number of the certificate at m_nIndex from the collection
                // loaded earlier; unlike the signing methods, this does not reload the collection.
                // An exception is shown through ShowLog and gives "".
                m_iCert = (UCAPICOMLib.CertificateXClass)m_CertCollection.GetAt(m_nIndex);
                if (m_iCert == null)
                {
                    System.Windows.Forms.MessageBox.Show("请选择证书！");
                }
                return m_iCert.getSerialNumber();
            }
            catch (Exception exp)
            {
                ShowLog("异常：" + exp.Message + Environment.NewLine + "错误堆栈信息：" + exp.StackTrace);
                return "";
            }
        }
        /// <summary>
        /// 得到证书信息
        /// </summary>
        /// <returns></returns>
        public override string GetCertUnitName()
        {
            try
            {
                // Follows the same pattern as GetCertSN, without reloading, and returns the
                // friendly name of the current certificate.
                m_iCert = (UCAPICOMLib.CertificateXClass)m_CertCollection.GetAt(m_nIndex);
                if (m_iCert == null)
                {
                    System.Windows.Forms.MessageBox.Show("请选择证书！");
                }
                return m_iCert.getFriendlyName();
            }
            catch (Exception exp)
            {
                ShowLog("异常：" + exp.Message + Environment.NewLine + "错误堆栈信息：" + exp.StackTrace);
                return "";
            }
        }
        /// <summary>
        /// 读取本地注册表配置信息
        /// </summary>
        /// <param name="rk"></param>
        /// <param name="regKey"></param>
        /// <param name="strKey"></param>
        /// <returns></returns>
        public static string ReadRegistryValue(RegistryKey rk, string regKey, string strKey)
        {
            string strValue = "";
            // The subkey is opened with write access requested; a missing subkey gives null, and
            // the method returns "".
            RegistryKey key = rk.OpenSubKey(regKey, true);
            if (key != null)
            {
                try
                {
                    // A missing value makes GetValue return null, so ToString throws and the empty
                    // catch keeps strValue as "".
                    strValue = key.GetValue(strKey).ToString();
                }
                catch (Exception) { }
            }
            return strValue;
        }
        /// <summary>
        /// 1标识领用卡，2标识身份卡
        /// </summary>
        /// <returns></returns>
        public override int GetCerType()
        {
            // Constant; it does not depend on the loaded certificate.
            return 1;
        }
        public CertCaProvider()
        {
            // Starting the PIN as "" gives GetUserPin's empty check and LoadCertfile's PIN copy a
            // defined value before any PIN is known.
            m_strUserPIN = "";
            // The data-file path is built under the application's startup folder.
            m_strPath = System.Windows.Forms.Application.StartupPath + "\\data\\ConvenientDat.dat";
            // GetProgID returns this same array instance, so a caller that changes its entries
            // changes what later calls return.
            m_sArray = new string[2] { "", "WSZJ_CTIS" };
        }
    }
}
