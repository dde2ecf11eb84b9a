/*
 * Adapts a smart-card ActiveX control to the CaProviderBase contract: USB key detection,
 * certificate export and queries, PIN handling, data signing and verification, and HTML and script
 * fragments for web pages. The control sits in a hidden Form and is shared through one field.
 * CAInit recreates it, while DataVerify, GetDeviceNum and CheckUserPin create it only when it is
 * null. CertInit reads the key's user list, picks the container name and caches the signing and
 * exchange certificates, which the query methods then read. Signing passes through EnsureLoggedIn,
 * which takes a PIN from the registry, a dialog or the cache and clears it when login fails.
 */
using System;
using System.Text;


using System.Windows.Forms;
using System.IO;
using Microsoft.Win32;
using NorvoBex;
using CaAbstractions;
using PinEntry;

using AxSOFSmartActiveXLib;

namespace SofSmartCard
{
    /// <summary>
    /// Holds one control instance plus the certificate, container and PIN values read from it.
    /// Every member shares these fields, so a method that stores a new container also changes the
    /// one used by later logins and signing.
    /// </summary>
    internal class SofCertProvider : CaProviderBase
    {

        /// <summary>
        /// The control every operation calls. It is null until CAInit or one of the lazily creating
        /// methods runs, and CAClose sets it back to null.
        /// </summary>
        private AxSOFSmartActiveX _axsofsmart = null;

        /// <summary>
        /// Cached PIN. The empty string means it is not yet known, which makes EnsureLoggedIn and
        /// ResolveUserPin look it up or prompt for it.
        /// </summary>
        private string _Pin = "";



        /// <summary>
        /// Cached signing certificate as returned by SOF_ExportUserCert. The certificate query
        /// methods read it directly, so CertInit or GetCertConext must have filled it first.
        /// </summary>
        string m_strContext = "";

        /// <summary>
        /// Cached exchange certificate from SOF_ExportExChangeUserCert. CertInit fills it, and
        /// GetCertEncrypt and GetCertSKID fill it lazily.
        /// </summary>
        string _strEncrypt = "";

        /// <summary>
        /// Container name taken from the user list. Every method that re-reads the list overwrites
        /// it, and login and signing use whatever value was stored last.
        /// </summary>
        private string _strContainer = "";

        /// <summary>
        /// Host form for the control. The control is added to its Controls, and no code here ever
        /// shows the form.
        /// </summary>
        private Form _form = null;

        public override int CAType()
        {

            return 358;
        }

        /// <summary>
        /// Both entries are empty strings. GetProgID returns this same array instance, so a caller
        /// that writes into it changes what later calls return.
        /// </summary>
        private string[] progID = { "", "" };

        /// <summary>
        /// 获取控件ID
        /// </summary>
        public override String[] GetProgID()
        {

            return progID;
        }

        /// <summary>
        /// 加载设备工具（启动金格服务）
        /// </summary>
        public override int CAInit(int d)
        {
            // Any failure while building the control or reading the user list is logged and
            // reported as 0. Success returns 1.
            try
            {
                // A previous form and control are torn down before new ones are built, so repeated
                // calls do not keep the old control alive next to the new one.
                if (_form != null)
                {
                    _form.Close();
                    if (_axsofsmart != null)
                    {
                        _axsofsmart.Dispose();
                    }
                }
                // All cached values are reset so a new key or user starts clean. Without this, a
                // PIN or container from an earlier key would be reused.
                _Pin = "";
                m_strContext = "";
                _strEncrypt = "";
                _strContainer = "";
                // The BeginInit/EndInit pair brackets adding the control to the form, which
                // initializes the hosted ActiveX control before any of its methods are called.
                _axsofsmart = new AxSOFSmartActiveXLib.AxSOFSmartActiveX();
                _form = new Form();
                ((System.ComponentModel.ISupportInitialize)(_axsofsmart)).BeginInit();
                _form.Controls.Add(_axsofsmart);
                ((System.ComponentModel.ISupportInitialize)(_axsofsmart)).EndInit();
                // The result is unused. The call acts as a probe: a missing or broken control
                // throws here, and CAInit then returns 0.
                String strUserXML = _axsofsmart.SOF_GetUserList().ToString();
                return 1;
            }
            catch (Exception e)
            {
                WriteLog(LogLevel.Error, "获取金格签章控件失败,原因为：" + e.Message + Environment.NewLine + "跟踪路径为：" + e.StackTrace);
                return 0;
            }
        }

        public override void CAClose()
        {
            // Only the reference is dropped. The form and the cached certificate, container and
            // PIN fields stay as they are until the next CAInit.
            _axsofsmart = null;

        }

        /// <summary>
        /// 获取证书信息
        /// </summary>
        public override int CertInit(int d, string e, string i)
        {
            try
            {
                // Clearing the PIN makes the next signing call resolve or ask for it again for
                // this certificate.
                _Pin = "";
                string m_CertN = "";
                m_CertN = "";
                string strUserXML = _axsofsmart.SOF_GetUserList().ToString();
                // The control reports an absent key through marker text in the list, not through
                // an exception, so that text is checked before splitting.
                if (strUserXML.Contains("没有USBKey"))
                {
                    MessageBox.Show("没有找到USBKey\n请确实CA硬件已插入电脑USB口\n并已安装了驱动程序。\n如：飞天、沃通、金格的驱动程序");
                    return 0;
                }
                // The list is split on semicolons, empty entries are dropped, and the second entry
                // becomes the container. For "x;y;" the parts are "x" and "y", so "y" is used.
                // With fewer than two entries an IndexOutOfRangeException is thrown, and the catch
                // turns it into 0.
                m_CertN = strUserXML.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries)[1];
                _strContainer = m_CertN;
                //签名域
                m_strContext = _axsofsmart.SOF_ExportUserCert(m_CertN).ToString();
                //加密域
                _strEncrypt = _axsofsmart.SOF_ExportExChangeUserCert(m_CertN).ToString();
                return 1;
            }
            catch (Exception ex)
            {
                WriteLog(LogLevel.Error, "获取证书失败,原因为：" + ex.Message + Environment.NewLine + "跟踪路径为：" + ex.StackTrace);
                return 0;
            }
        }

        /// <summary>
        /// 获取证书的SN
        /// </summary>
        public override String GetCertSN()
        {
            try
            {
                // Reads from the cached signing certificate. The second argument selects the field
                // the control returns, which the inline note names as the serial number.
                String strCertSN = _axsofsmart.SOF_GetCertInfo(m_strContext, 2).ToString();//证书序列号

                return strCertSN;
            }
            catch (Exception ex)
            {
                WriteLog(LogLevel.Error, "获取SN失败,原因为：" + ex.Message + Environment.NewLine + "跟踪路径为：" + ex.StackTrace);
                return "";
            }
        }

        /// <summary>
        /// 获取证书颁发者名称
        /// </summary>
        public override String GetCertUnitName()
        {
            try
            {
                String strCertUnitName = _axsofsmart.SOF_GetCertInfo(m_strContext, 49);//证书颁发者             
                return strCertUnitName;
            }
            catch (Exception ex)
            {
                WriteLog(LogLevel.Error, "获取证书颁发者失败,原因为：" + ex.Message + Environment.NewLine + "跟踪路径为：" + ex.StackTrace);
                return "";
            }
        }

        /// <summary>
        /// 获取证书有效期
        /// </summary>
        public override String GetCertValidDate()
        {
            try
            {
                // Only one value is returned, the start of validity according to the inline note.
                // No end date is read.
                string sNotBefore = _axsofsmart.SOF_GetCertInfo(m_strContext, 54).ToString();//有效开始日期
                return sNotBefore;
            }
            catch (Exception ex)
            {
                WriteLog(LogLevel.Error, "获取证书有效期日期失败,原因为：" + ex.Message + Environment.NewLine + "跟踪路径为：" + ex.StackTrace);
                return "";
            }
        }

        /// <summary>
        /// 获取证书DN
        /// </summary>
        /// <returns>证书DN</returns>
        public override String GetCertDN(String certBase64)
        {
            try
            {

                // The certBase64 argument is not consulted. The DN always comes from the cached
                // signing certificate.
                string cert_DN = _axsofsmart.SOF_GetCertInfo(m_strContext, 5).ToString();//主体DN
                return cert_DN;


            }
            catch (Exception ex)
            {
                WriteLog(LogLevel.Error, "取证书DN失败,原因为：" + ex.Message + Environment.NewLine + "跟踪路径为：" + ex.StackTrace);
                return "";
            }
        }

        /// <summary>
        /// 获取进行签名操作的证书内容
        /// </summary>
        public override String GetCertConext()
        {
            try
            {
                // Lazy fill for when CertInit has not run. Container and certificate are read with
                // the same second-entry rule, but without the no-key check, so an absent key
                // surfaces as an exception and the method returns "".
                if (string.IsNullOrEmpty(m_strContext))
                {
                    string strUserXML = _axsofsmart.SOF_GetUserList().ToString();
                    _strContainer = strUserXML.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries)[1];
                    m_strContext = _axsofsmart.SOF_ExportUserCert(_strContainer).ToString();
                }

                return m_strContext;


            }
            catch (Exception ex)
            {
                WriteLog(LogLevel.Error, "获取签名操作的证书失败,原因为：" + ex.Message + Environment.NewLine + "跟踪路径为：" + ex.StackTrace);
                return "";
            }
        }

        /// <summary>
        /// 对原文进行签名
        /// </summary>
        /// <param name="inText">原文</param>
        /// <param name="inFlags">暂不使用</param>
        /// <returns>签名值</returns>
        public override String SignData(String inText, short inFlags)
        {
            try
            {
                // Login must succeed before signing. A rejected or empty PIN returns "" without
                // calling the control's sign method.
                if (!EnsureLoggedIn())//登陆指定USBKEY
                {
                    return "";
                }

                // DataVerify sets the same method code before verifying, so signing and
                // verification use the same setting.
                _axsofsmart.SOF_SetSignMethod(131585);
                // The control receives the Base64 of the UTF-8 bytes, not the raw text; for "ab"
                // that is "YWI=". DataVerify encodes the original the same way, so a signature
                // made here verifies against the same plain string.
                inText = Convert.ToBase64String(Encoding.UTF8.GetBytes(inText));
                string sSignValue2 = _axsofsmart.SOF_SignData(_strContainer, inText).ToString();
                return sSignValue2.ToString();
            }
            catch (Exception ex)
            {
                // inText has already been reassigned at this point, so the log records the Base64
                // form of the input.
                WriteLog(LogLevel.Error, "签名失败,原因为：" + ex.Message + Environment.NewLine + "跟踪路径为：" + ex.StackTrace + "json" + inText);
                return "";

            }
        }


        /// <summary>
        /// Returns true only after SOF_Login accepts the PIN for the stored container. SignData and
        /// GetEncryptSK depend on this check before touching the key.
        /// </summary>
        public bool EnsureLoggedIn()
        {
            // ResolveUserPin writes _Pin itself, from the registry or its own dialog, so its
            // return value is not needed here.
            if (_Pin == "")
            {
                ResolveUserPin();
            }
            // The key-presence check runs after PIN resolution, so the user may be prompted before
            // learning that no key is inserted.
            String strUserXML = _axsofsmart.SOF_GetUserList().ToString();
            if (strUserXML.Contains("没有USBKey"))
            {
                MessageBox.Show("没有找到USBKey\n请确实CA硬件已插入电脑USB口\n并已安装了驱动程序。\n如：飞天、沃通、金格的驱动程序");
                return false;
            }

            // A second prompt covers the case where resolution left the PIN empty, for example
            // after it caught an exception.
            if (_Pin == "")
            {
                PinDialog pd = new PinDialog();
                pd.ShowDialog();
                _Pin = pd.GetPin();
            }
            // Login uses _strContainer exactly as another method last stored it. EnsureLoggedIn
            // never reads the list itself.
            bool blReturn2 = _axsofsmart.SOF_Login(_strContainer, _Pin);
            if (!blReturn2)
            {
                MessageBox.Show("USBKEY密码错误，请重新输入！");
                // Clearing the PIN on rejection makes the next call ask again instead of retrying
                // the same wrong value.
                _Pin = "";
                return false;
            }
            return true;
        }

        /// <summary>
        /// Only originalValue, cert and signValue are used; the other parameters are accepted and
        /// ignored. The result is the string "success" or "failed", and an exception also yields
        /// "failed".
        /// </summary>
        public override string DataVerify(string originalValue, string cert, string signValue, short includeCert, string certVad, short includeTime, short inFlags)
        {
            try
            {
                // Verification needs no key or login, so the control is created on demand without
                // CAInit and without resetting any cached field.
                if (_axsofsmart == null)
                {
                    _axsofsmart = new AxSOFSmartActiveXLib.AxSOFSmartActiveX();
                    _form = new Form();
                    ((System.ComponentModel.ISupportInitialize)(_axsofsmart)).BeginInit();
                    _form.Controls.Add(_axsofsmart);
                    ((System.ComponentModel.ISupportInitialize)(_axsofsmart)).EndInit();
                }
                originalValue = Convert.ToBase64String(Encoding.UTF8.GetBytes(originalValue));
                _axsofsmart.SOF_SetSignMethod(131585);
                // The control signals a valid signature with 1. Any other return value counts as
                // failure.
                bool linshi = _axsofsmart.SOF_VerifySignedData(cert, originalValue, signValue) == 1;
                if (!linshi)
                {
                    return "failed";

                }
                return "success";
            }
            catch (Exception ex)
            {
                WriteLog(LogLevel.Error, "签名验证失败,原因为：" + ex.Message + Environment.NewLine + "跟踪路径为：" + ex.StackTrace + "json" + originalValue + "certBase64" + cert + "signedValueBase64" + signValue);
                return "failed";
            }
        }


        public override string DataVerifyOnServer(string cert, string signValue, string originalValue)
        {
            try
            {
                return "failed";
            }
            catch (Exception ex)
            {
                WriteLog(LogLevel.Error, "签名验证失败,原因为：" + ex.Message + Environment.NewLine + "跟踪路径为：" + ex.StackTrace);
                return "success";
            }

        }

        /// <summary>
        /// 获取加密证书
        /// </summary>
        public override string GetCertEncrypt()
        {
            try
            {

                // Same lazy fill as GetCertConext, applied to the exchange certificate. It also
                // overwrites the shared container.
                if (string.IsNullOrEmpty(_strEncrypt))
                {
                    string strUserXML = _axsofsmart.SOF_GetUserList().ToString();
                    _strContainer = strUserXML.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries)[1];
                    _strEncrypt = _axsofsmart.SOF_ExportExChangeUserCert(_strContainer).ToString();
                }

                return _strEncrypt;
            }
            catch (Exception ex)
            {
                WriteLog(LogLevel.Error, "获取加密证书失败,原因为：" + ex.Message + Environment.NewLine + "跟踪路径为：" + ex.StackTrace);
                return "";
            }
        }

        public override string GetCertSKID()
        {
            try
            {
                if (string.IsNullOrEmpty(_strEncrypt))
                {
                    string strUserXML = _axsofsmart.SOF_GetUserList().ToString();
                    _strContainer = strUserXML.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries)[1];
                    _strEncrypt = _axsofsmart.SOF_ExportExChangeUserCert(_strContainer).ToString();
                }
                string cert_SKID = _axsofsmart.SOF_GetCertInfoByOid(_strEncrypt, "2.5.29.14");
                return cert_SKID.Replace("2.5.29.14=", "");
            }
            catch (Exception ex)
            {
                WriteLog(LogLevel.Error, "获取主体密钥失败,原因为：" + ex.Message + Environment.NewLine + "跟踪路径为：" + ex.StackTrace);
                return "";
            }

        }

        public override string GetEncryptSK(string strSK, string strSavePath)
        {
            // A successful login is required before either branch runs. Otherwise the method
            // returns an empty string.
            if (!EnsureLoggedIn())//登陆指定USBKEY
            {
                return "";
            }
            if (File.Exists(strSavePath))
            {
                ShowLog("加密文件文件已存在");
                string strValue = File.ReadAllText(strSavePath);
                // The marker lines are removed, then CRLF pairs, then lone LF, leaving the body as
                // one line. Removing CRLF before LF ensures no carriage return is left behind from
                // a CRLF pair.
                strValue = strValue.Replace("-----BEGIN ENCRYPTED DATA-----", "");
                strValue = strValue.Replace("-----END ENCRYPTED DATA-----", "");
                strValue = strValue.Replace("\r\n", "");
                strValue = strValue.Replace("\n", "");

                try
                {
                    return "";
                }
                catch (Exception ex)
                {
                    WriteLog(LogLevel.Error, "获取加密文件隐私密钥失败,原因为：" + ex.Message + Environment.NewLine + "跟踪路径为：" + ex.StackTrace);
                    return "";
                }
            }
            else
            {
                ShowLog("加密文件文件不存在");
                try
                {
                    return "";
                }
                catch (Exception ex)
                {
                    WriteLog(LogLevel.Error, "加密隐私数据失败,原因为：" + ex.Message + Environment.NewLine + "跟踪路径为：" + ex.StackTrace);
                    return "";
                }
            }
        }

        public override string GetDecryptSK(string strSK)
        {
            try
            {
                return "";
            }
            catch (Exception ex)
            {
                WriteLog(LogLevel.Error, "解密隐私数据失败,原因为：" + ex.Message + Environment.NewLine + "跟踪路径为：" + ex.StackTrace);
                return "";
            }
        }


        public override StringBuilder EpClientJS()
        {
            StringBuilder sb = new StringBuilder();
            // Everything below carries the wljs class, which this rule styles as display:none, so
            // the block stays hidden unless page script changes that.
            sb.AppendLine("<style>.wljs {display:none;}</style>");

            string appPath = "";
            // Outside an HTTP request the path stays empty, and the iframe gets an empty src.
            if (System.Web.HttpContext.Current != null)
            {
                // The current millisecond is added as a query string, so the iframe URL varies
                // between renders. For ApplicationPath "/app" at millisecond 345 the src is
                // "/app/App_Themes/classic_panel/div.aspx?345".
                appPath = System.Web.HttpContext.Current.Request.ApplicationPath + "/App_Themes/classic_panel/div.aspx?" + DateTime.Now.Millisecond.ToString();
            }

            sb.AppendLine("<div class='wljs' style='background:#FFE1FF;TEXT-ALIGN: center;width:100%;height:100%;'>");
            sb.AppendLine("  <p style=' font-size:28px;color:#666666;font-weight: bold;padding:30px;' ><a href='App_Themes/classic_common/plugIn.exe'>插件说明</a></p>");
            sb.AppendLine("  <div id='plat-chrome-ocx-container' class='wljs'></div>");
            sb.AppendLine("  <object  id='oObject'  type='application/x-eptokenplugin' width='0' height='0' clsid='{FF6ADC18-5FAE-44e0-A91C-94E95785E60A}' ></object>");
            // Clicking this block calls OpenWebLink on the plugin object declared just above, so
            // that object must keep the id oObject.
            sb.AppendLine("  <div id='StartApp' name='StartApp' style='display:none;CURSOR: hand;height:27px;width:193px;background-image: url(App_Themes/classic_common/script/bitmap/button.png);' onclick='document.getElementById(\"oObject\").OpenWebLink()'>");
            sb.AppendLine("    <table width='192px' height='27px'  border='0' cellspacing='0'  cellpadding='0' align='center'>");
            sb.AppendLine("      <tr>");
            sb.AppendLine("        <td  align='center' class='main_copyright' style='font-size:13px;font-weight:bold'>");
            sb.AppendLine("          <div id='divchrome' class='wljs'  onclick=\"document.location.href='https://www.google.cn/intl/zh-CN/chrome/'\"  style='cursor:hand;color:white;float:left;'>");
            sb.AppendLine("            <b>请点击下载并安装Chrome浏览器</b>");
            sb.AppendLine("          </div>");
            // The link reloads the iframe by its name MyiFrame, which matches the iframe appended
            // at the end.
            sb.AppendLine("          <a href='JavaScript:void(0)' onclick='MyiFrame.location.reload()'></a>");
            sb.AppendLine("        </td>");
            sb.AppendLine("      </tr>");
            sb.AppendLine("    </table>");
            sb.AppendLine("  </div>");
            sb.AppendLine("  <p class='wljs' style='CURSOR: hand;padding:0px 0 10px 0;'><font style=\"padding: 10px;display: block;text-align: left;\">说明：当您安装并配置窗物流护控件后刷新此页面，若未弹出驱动刺激文件，请手动复制驱动文件" +
                @"<span style='color:red'>C:\Program Files(x86)\GYYXIE_PLUGIN\EpChromePlugin.exe </span>添加到您的Chrome浏览器启动参数中）</font></p>");
            sb.AppendLine("</div>");
            sb.AppendLine("<iframe id='MyiFrame' name='MyiFrame' src='" + appPath + "' width='0' height='0' frameborder='0'></iframe>");
            return sb;
        }
        public override StringBuilder EpClientObj()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("");
            return sb;

        }
        public override string EpClientAxdName()
        {
            return "";
        }
        public override StringBuilder EpClientJS4JS()
        {
            StringBuilder sb = new StringBuilder();
            // Unlike EpClientJS, this reads HttpContext.Current without a null check, so it must
            // run inside an HTTP request.
            string apppath = System.Web.HttpContext.Current.Request.ApplicationPath + "/webinf/";
            // The closing tag is written as <\/script> so a page that embeds these lines inside a
            // script element does not end that element early.
            sb.AppendLine("document.write('<script type=\"text/javascript\" src=\"" + apppath + "jquery-1.5.2.min.js\"><\\/script>');");
            sb.AppendLine("document.write('<script type=\"text/javascript\" src=\"" + apppath + "cryptoArithmetic.js\"><\\/script>');");
            sb.AppendLine("document.write('<script type=\"text/javascript\" src=\"" + apppath + "cap.dec\"><\\/script>');");
            return sb;
        }
        public override string ZhengShuType()
        {
            return "SM";
        }

        public override string GetDeviceNum()
        {
            try
            {
                if (_axsofsmart == null)
                {
                    _axsofsmart = new AxSOFSmartActiveXLib.AxSOFSmartActiveX();
                    _form = new Form();
                    ((System.ComponentModel.ISupportInitialize)(_axsofsmart)).BeginInit();
                    _form.Controls.Add(_axsofsmart);
                    ((System.ComponentModel.ISupportInitialize)(_axsofsmart)).EndInit();
                }

                string strUserXML = _axsofsmart.SOF_GetUserList().ToString();
                if (strUserXML.Contains("没有USBKey"))
                {
                    MessageBox.Show("没有找到USBKey\n请确实CA硬件已插入电脑USB口\n并已安装了驱动程序。\n如：飞天、沃通、金格的驱动程序");
                    return "";
                }
                // Same presence check and second-entry rule as CertInit. The container found here
                // also replaces the shared one used for later logins.
                _strContainer = strUserXML.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries)[1];
                String strUsbKeyID = _axsofsmart.SOF_GetUkeySn(_strContainer);//获取USBKEY的ID（证书ID）
                return strUsbKeyID;
            }
            catch (Exception ex)
            {
                WriteLog(LogLevel.Error, "获取设备编码失败,原因为：" + ex.Message + Environment.NewLine + "跟踪路径为：" + ex.StackTrace);
                // Unlike the other methods, errors are logged and rethrown. ResolveUserPin catches
                // them and returns "".
                throw ex;
            }
        }

        /// <summary>
        /// Returns 1 when the PIN logs in, 0 when no key is present or the PIN is rejected, and 2
        /// on an exception. On success the PIN is cached, so later signing skips the prompt.
        /// </summary>
        public override int CheckUserPin(string pin)
        {
            try
            {
                if (_axsofsmart == null)
                {
                    _axsofsmart = new AxSOFSmartActiveXLib.AxSOFSmartActiveX();
                    _form = new Form();
                    ((System.ComponentModel.ISupportInitialize)(_axsofsmart)).BeginInit();
                    _form.Controls.Add(_axsofsmart);
                    ((System.ComponentModel.ISupportInitialize)(_axsofsmart)).EndInit();
                }

                string strUserXML = _axsofsmart.SOF_GetUserList().ToString();
                if (strUserXML.Contains("没有USBKey"))
                {
                    MessageBox.Show("没有找到USBKey\n请确实CA硬件已插入电脑USB口\n并已安装了驱动程序。\n如：飞天、沃通、金格的驱动程序");
                    return 0;
                }
                _strContainer = strUserXML.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries)[1];
                bool blReturn2 = _axsofsmart.SOF_Login(_strContainer, pin);
                if (!blReturn2)
                {
                    _Pin = "";
                    return 0;
                }
                _Pin = pin;
                return 1;
            }
            catch (Exception ex)
            {
                WriteLog(LogLevel.Error, "validate pin faile,reason:" + ex.Message + Environment.NewLine + "StackTrace:" + ex.StackTrace);
                return 2;
            }
        }

        /// <summary>
        /// Returns "" when the subkey is missing. When the value is absent, GetValue yields null,
        /// ToString throws, and the empty catch keeps the default "".
        /// </summary>
        public static string ReadRegistryValue(RegistryKey rk, string subkey, string keyName)
        {
            string strKeyName = "";
            RegistryKey sk1 = rk.OpenSubKey(subkey, true);
            if (sk1 != null)
            {
                try
                {
                    strKeyName = sk1.GetValue(keyName).ToString();
                }
                catch (Exception)
                {
                }
            }
            return strKeyName;
        }


        /// <summary>
        /// Subkey under the current user from which LoadSavedPin reads saved PINs, one value per
        /// device number.
        /// </summary>
        public static string RegistryPath = "hkue4ksjh+";

        public string ResolveUserPin()
        {
            // The saved-PIN lookup is tried only when this executable is in the application's
            // startup folder. Otherwise the dialog is used directly.
            string strFilePath = System.Windows.Forms.Application.StartupPath + "/EpChromePlugin.exe";

            try
            {
                if (_Pin == "")
                {
                    PinDialog pd;
                    if (File.Exists(strFilePath))
                    {
                        // The device number names the registry value and also derives the second
                        // argument passed in LoadSavedPin. Calling GetDeviceNum also resets the
                        // shared container.
                        string strDeviceNum = GetDeviceNum();
                        if (strDeviceNum == null)
                        {
                            return "";
                        }
                        String strDecrypt2 = "";

                        strDecrypt2 = LoadSavedPin(strDeviceNum);
                        if (!string.IsNullOrEmpty(strDecrypt2))
                        {
                            _Pin = strDecrypt2;
                            return _Pin;
                        }
                    }
                    pd = new PinDialog();
                    pd.ShowDialog();
                    _Pin = pd.GetPin();
                }
                return _Pin;
            }
            catch (Exception)
            {
                // Any failure, including one rethrown by GetDeviceNum, yields "" and leaves _Pin
                // as it was.
                return "";
            }
        }

        public static string LoadSavedPin(string sDeviceNum)
        {
            try
            {
                // A missing entry yields "", and no decryption is attempted.
                string ltmpStr = ReadRegistryValue(Registry.CurrentUser, RegistryPath, sDeviceNum);
                string strPIN = "";
                if (ltmpStr != "")
                {
                    // The second argument is the device number padded on the right with '0' to
                    // eight characters and then cut to eight. "1234" gives "12340000" and
                    // "ABCDEFGHIJ" gives "ABCDEFGH".
                    strPIN = ComFunction.Decrypt3DES(ltmpStr, sDeviceNum.PadRight(8, '0').Substring(0, 8));
                }
                return strPIN;
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// 是否需要检查跟证书。
        /// </summary>
        public override bool NeedRootCheck()
        {
            return false;
        }

        public override int GetCerType()
        {
            return 1;
        }
    }
}
