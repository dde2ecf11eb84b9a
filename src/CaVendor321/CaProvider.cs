/*
 * Wraps a certificate authority (CA) integration whose signing and encryption certificates come
 * from a selection dialog and whose cryptography runs through a hosted control from
 * AxphEncAndDecAtvLib. The constructor reads the app id, secret, service code and encryption type
 * from app settings, and ProcessTBFileRequest may override them from ExtInfo before showing the
 * dialog. On OK, ProcessTBFileRequest fills the certificate, device and session fields that the
 * getters read, so the certificate getters need it to have succeeded first. GetEncryptSK and
 * GetDecryptSK are a pair: one config setting decides whether the emergency data travels inside
 * the ciphertext string or is handled separately.
 */
using AxphEncAndDecAtvLib;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Runtime.CompilerServices;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows.Forms;
using NorvoBex.HBYYZZCA;
using Constants = ResourceStrings.StringLookup;
using NorvoBex.TBFile;

namespace CaVendor321
{
    internal class CaProvider : CertificateClient.CaProviderBase
    {
        /// <summary>
        /// Set to two empty strings by the constructor; nothing else here reads or writes it.
        /// </summary>
        private string[] extraValues;

        /// <summary>
        /// Set only after the selection dialog returns OK with a certificate object. Until then it
        /// is null, so every getter that dereferences it throws, except GetCertUnitName, which
        /// checks for null.
        /// </summary>
        private X509Certificate2 signCert;

        /// <summary>
        /// Filled together with signCert from the dialog's decryption certificate; GetCertEncrypt
        /// exports it.
        /// </summary>
        private X509Certificate2 encryptCert;

        private string deviceNum;

        private string sessionKey;

        private string sessionId;

        private string serviceUrl;

        private string appId;

        private string appSecret;

        private string serviceCode;

        /// <summary>
        /// Parsed from app settings in the constructor and possibly replaced from ExtInfo in
        /// ProcessTBFileRequest; it is passed as the last argument to every encrypt and decrypt
        /// call.
        /// </summary>
        private int encryptType;

        private string unitOrgNum;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int CAType()
        {
            return 321;
        }

        public override string GetDeviceNum()
        {
            return deviceNum;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string GetCertSN()
        {
            // Gives the serial number as lower-case hex, so callers comparing serials should use
            // lower case too.
            return signCert.SerialNumber.ToLower();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string GetCertUnitName()
        {
            // This is the only certificate getter that tolerates a missing certificate, returning
            // an empty string.
            if (signCert == null)
            {
                return "";
            }
            string unitName = "";
            string subject = signCert.Subject;
            // Locates a marker in the subject; the "+ 3" below skips a three-character prefix. For
            // example, with start = 10 and the next comma at 19, Substring(13, 6) returns the six
            // characters before that comma.
            int start = subject.IndexOf(Constants.Get(636426));
            // Math.Max keeps the comma search from starting at a negative index when the marker is
            // absent.
            int end = subject.IndexOf(',', Math.Max(start, 0));
            // Without a following comma, the value runs to the end of the subject string.
            if (end == -1)
            {
                unitName = subject.Substring(start + 3, subject.Length - start - 3);
            }
            else
            {
                unitName = subject.Substring(start + 3, end - start - 3);
            }
            return unitName;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string GetCertValidDate()
        {
            return signCert.NotAfter.ToString(Constants.Get(70282));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string GetCertDN(string ContainerName)
        {
            // Returns the issuer name of the signing certificate; the ContainerName argument plays
            // no part in the result.
            return signCert.Issuer;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string GetCertConext()
        {
            // Returns the DER encoding of the public certificate only, as Base64, with no private
            // key.
            return Convert.ToBase64String(signCert.Export(X509ContentType.Cert));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string GetCertEncrypt()
        {
            return Convert.ToBase64String(encryptCert.Export(X509ContentType.Cert));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string DataVerifyOnServer(string base64EncodeData, string base64Cert, string base64Sign)
        {
            try
            {
                // Returns a fixed lookup string without contacting any server or checking the
                // arguments.
                return Constants.Get(69870);
            }
            catch (Exception ex)
            {
                WriteLog(NorvoBex.CABase.LogLevel.Error, Constants.Get(1902632) + ex.Message + Environment.NewLine + Constants.Get(1902658) + ex.StackTrace);
                return Constants.Get(11324);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string GetEncryptSK(string data, string strRecvCertInfo)
        {
            // A fixed lookup value passed as the third argument to SOF_EncryptData.
            string text = Constants.Get(3651686);
            string outData = "";
            string outEmergencyData = "";
            AxphEncAndDecAtv axphEncAndDecAtv = null;
            Form form = null;
            ShowLog(Constants.Get(3651762));
            try
            {
                // Adding the control to a Form between BeginInit and EndInit gives it a container
                // before any of its methods are called. The same setup appears in GetDecryptSK and
                // DataVerify.
                axphEncAndDecAtv = new AxphEncAndDecAtv();
                form = new Form();
                axphEncAndDecAtv.BeginInit();
                form.Controls.Add(axphEncAndDecAtv);
                axphEncAndDecAtv.EndInit();
                // A return code of 0 means success. Any other code is logged and the method
                // returns an empty string, which callers must treat as failure.
                int result = axphEncAndDecAtv.SOF_EncryptData(appId, appSecret, text, "", "", data, serviceCode, encryptType);
                if (result == 0)
                {
                    outData = axphEncAndDecAtv.outData;
                    outEmergencyData = axphEncAndDecAtv.outEmergencyData;
                }
                else
                {
                    ShowLog(Constants.Get(3651786) + result);
                    return "";
                }
                // When this setting is non-empty, the emergency data is shown in the SaveEncrypt
                // dialog rather than returned. The caller gets the ciphertext only if the user
                // confirms with OK. GetDecryptSK checks the same setting and then expects a bare
                // ciphertext.
                if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings[Constants.Get(3651812)]))
                {
                    SaveEncrypt saveEncrypt = new SaveEncrypt(outEmergencyData);
                    if (saveEncrypt.ShowDialog() == DialogResult.OK)
                    {
                        return outData;
                    }
                    return "";
                }
                // Without the setting, the ciphertext and the emergency data are joined with a
                // lookup separator into one string, which GetDecryptSK later splits on '★'.
                return outData + Constants.Get(1406032) + outEmergencyData;
            }
            catch (Exception ex)
            {
                ShowLog(Constants.Get(3651848) + ex.Message + Environment.NewLine + Constants.Get(1902658) + ex.StackTrace);
                return "";
            }
            finally
            {
                // Runs on every exit, including the early returns, so the form is closed and the
                // control disposed even when encryption fails.
                if (form != null)
                {
                    form.Close();
                }
                if (axphEncAndDecAtv != null)
                {
                    axphEncAndDecAtv.Dispose();
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string GetDecryptSK(string encryptSk)
        {
            string sessionKey = "";
            try
            {
                AxphEncAndDecAtv axphEncAndDecAtv = new AxphEncAndDecAtv();
                Form form = new Form();
                axphEncAndDecAtv.BeginInit();
                form.Controls.Add(axphEncAndDecAtv);
                axphEncAndDecAtv.EndInit();
                int result = 1;
                // result starts at 1 so it never counts as success until an SOF call actually
                // returns 0.
                if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings[Constants.Get(3651812)]))
                {
                    // Single-step path: the input is the bare ciphertext produced when
                    // GetEncryptSK ran with the same setting.
                    result = axphEncAndDecAtv.SOF_DecryptData(appId, appSecret, encryptSk, serviceCode, encryptType);
                    if (result == 0)
                    {
                        sessionKey = axphEncAndDecAtv.outData;
                        return sessionKey;
                    }
                    ShowLog(Constants.Get(3651882) + result);
                    return "";
                }
                // Combined path: the part before the first '★' is the ciphertext and the part
                // after it is the emergency token.
                string cipher = encryptSk.Split(new char[]
                {
                        '★'
                })[0];
                string emergencyToken = encryptSk.Split(new char[]
                {
                        '★'
                })[1];
                result = axphEncAndDecAtv.SOF_DecryptData(appId, appSecret, cipher, serviceCode, encryptType);
                if (result == 0)
                {
                    sessionKey = axphEncAndDecAtv.outData;
                }
                else
                {
                    ShowLog(Constants.Get(3651882) + result);
                    return "";
                }
                string outBussId = "";
                string outUnisCid = "";
                // If token verification fails, the business id and UnisCid stay empty strings and
                // are still passed to the emergency decrypt below.
                result = axphEncAndDecAtv.SOF_VerifyToken(emergencyToken);
                if (result == 0)
                {
                    outBussId = axphEncAndDecAtv.outBussId;
                    outUnisCid = axphEncAndDecAtv.outUnisCid;
                }
                // Cross-check: decrypting again through the emergency route must give the same
                // session key. A mismatch returns an empty string. If the emergency decrypt itself
                // fails, the key from the first decrypt is still returned.
                result = axphEncAndDecAtv.SOF_DecryptDataEmergency(cipher, emergencyToken, outBussId, outUnisCid);
                if (result == 0)
                {
                    string outData = axphEncAndDecAtv.outData;
                    if (!sessionKey.Equals(outData))
                    {
                        ShowLog(Constants.Get(3651908));
                        return "";
                    }
                }
                return sessionKey;
            }
            catch (Exception ex)
            {
                ShowLog(Constants.Get(3651986) + ex.Message + Environment.NewLine + Constants.Get(1902658) + ex.StackTrace);
                return "";
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ZhengShuType()
        {
            return Constants.Get(69864);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override StringBuilder EpClientJS()
        {
            StringBuilder stringBuilder = new StringBuilder();
            // Re-reads the app id, secret and service code from settings, replacing any values
            // ProcessTBFileRequest took from ExtInfo. encryptType is not re-read and keeps its
            // current value.
            appId = ConfigurationManager.AppSettings[Constants.Get(3652016)];
            appSecret = ConfigurationManager.AppSettings[Constants.Get(3652048)];
            serviceCode = ConfigurationManager.AppSettings[Constants.Get(3652082)];
            string text = ConfigurationManager.AppSettings[Constants.Get(12620)];
            if (string.IsNullOrEmpty(text))
            {
                // A fallback value is used when the setting is missing or empty; ExtInfo can still
                // override it in the loop below.
                text = Constants.Get(3652140);
            }
            string text2 = "";
            if (ExtInfo != null)
            {
                foreach (string key in ExtInfo.Keys)
                {
                    if (key == Constants.Get(96180))
                    {
                        text2 = ExtInfo[key].ToString();
                    }
                    else if (key == Constants.Get(96212))
                    {
                        ExtInfo[key].ToString();
                    }
                    else if (key == Constants.Get(96228))
                    {
                        text = ExtInfo[key].ToString();
                    }
                }
            }
            // With a custom layout the builder stays empty. Otherwise the script lines embed the
            // values gathered above, including appId, appSecret, serviceCode and encryptType.
            if (!UseCustomLayOut)
            {
                stringBuilder.AppendLine(Constants.Get(12668));
                stringBuilder.AppendLine(Constants.Get(96240) + text2 + Constants.Get(96520) + text + Constants.Get(3652172) + appId + Constants.Get(1171058) + appSecret + Constants.Get(3663944) + serviceCode + Constants.Get(3663970) + encryptType + Constants.Get(3663980));
                stringBuilder.AppendLine(Constants.Get(178612));
                stringBuilder.AppendLine(Constants.Get(182646));
                stringBuilder.AppendLine(Constants.Get(211512));
            }
            return stringBuilder;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override StringBuilder EpClientObj()
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.AppendLine(Constants.Get(3683412));
            return stringBuilder;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string DataVerify(string originData, string strCert, string strSign, short SignatureFormat, string DigestAlgID, short UseAttribCert, short isencrypt)
        {
            try
            {
                // Fixed mode argument for SOF_VerifySign. Only originData, strCert and strSign
                // reach the verification; the other parameters do not affect the result.
                int num = 1;
                AxphEncAndDecAtv axphEncAndDecAtv = null;
                Form form = null;
                ShowLog(Constants.Get(3651762));
                try
                {
                    axphEncAndDecAtv = new AxphEncAndDecAtv();
                    form = new Form();
                    axphEncAndDecAtv.BeginInit();
                    form.Controls.Add(axphEncAndDecAtv);
                    axphEncAndDecAtv.EndInit();
                    int result = axphEncAndDecAtv.SOF_VerifySign(strCert, strSign, originData, num);
                    // Return code 0 maps to the lookup string used for a passed check. Any other
                    // code, or an exception, maps to the failure string.
                    if (result == 0)
                    {
                        return Constants.Get(11324);
                    }
                    ShowLog(Constants.Get(3651786) + result);
                    return Constants.Get(69870);
                }
                catch (Exception ex)
                {
                    ShowLog(Constants.Get(3651848) + ex.Message + Environment.NewLine + Constants.Get(1902658) + ex.StackTrace);
                    return Constants.Get(69870);
                }
                finally
                {
                    if (form != null)
                    {
                        form.Close();
                    }
                    axphEncAndDecAtv.Dispose();
                }
            }
            catch (Exception ex2)
            {
                // The outer catch handles exceptions raised in the finally block. Unlike the inner
                // log, it also records the original data, certificate and signature.
                ShowLog(Constants.Get(1902632) + ex2.Message + Environment.NewLine + Constants.Get(1902658) + ex2.StackTrace + Constants.Get(212560) + originData + Constants.Get(212574) + strCert + Constants.Get(212596) + strSign);
                return Constants.Get(69870);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override RtnMsg ProcessTBFileRequest(TBFileCAContext tbContext)
        {
            try
            {
                // Values in ExtInfo override the settings read by the constructor. A non-numeric
                // encryption type makes Convert.ToInt32 throw, and the outer catch turns that into
                // an error result.
                if (ExtInfo != null)
                {
                    foreach (string key in ExtInfo.Keys)
                    {
                        if (key == Constants.Get(3683626))
                        {
                            appId = ExtInfo[key].ToString();
                        }
                        else if (key == Constants.Get(3683650))
                        {
                            appSecret = ExtInfo[key].ToString();
                        }
                        else if (key == Constants.Get(3683676))
                        {
                            serviceCode = ExtInfo[key].ToString();
                        }
                        else if (key == Constants.Get(3683700))
                        {
                            encryptType = Convert.ToInt32(ExtInfo[key].ToString());
                        }
                    }
                }
                using (CertSelectForm certSelectForm = new CertSelectForm())
                {
                    certSelectForm.FormBorderStyle = FormBorderStyle.None;
                    Dictionary<string, string> dictionary = new Dictionary<string, string>();
                    // Replaces any existing qrinfo.ext with a fresh one-entry dictionary before
                    // the dialog receives the context.
                    dictionary.Add(Constants.Get(95598), Constants.Get(3683718));
                    tbContext.body.qrinfo.ext = dictionary;
                    certSelectForm.StartPosition = FormStartPosition.CenterParent;
                    tbContext.AppName = Constants.Get(3683728);
                    certSelectForm.SetContext(tbContext);
                    // Any result other than OK gives an error result. An OK without a certificate
                    // object still returns Good but leaves the certificate fields unchanged.
                    if (certSelectForm.ShowDialog() == DialogResult.OK)
                    {
                        if (tbContext.body != null && tbContext.body.qrinfo != null && tbContext.body.qrinfo.certobject != null)
                        {
                            // The certificate fields are text: PEM or the Base64 of the DER.
                            signCert = CertFromText(tbContext.body.qrinfo.certobject.signcert);
                            encryptCert = CertFromText(tbContext.body.qrinfo.certobject.decryptcert);
                            deviceNum = tbContext.body.qrinfo.certobject.devicenum;
                            sessionKey = tbContext.SessionKey;
                            sessionId = tbContext.SessionId;
                            // Overwrites serviceUrl with the stored value formatted using the
                            // server URL from the context.
                            serviceUrl = string.Format(serviceUrl, tbContext.mp_serverurl);
                            try
                            {
                                // Reads from whatever ext dictionary the dialog left in qrinfo. A
                                // missing key throws KeyNotFoundException, which is swallowed, so
                                // unitOrgNum keeps its previous value (initially empty).
                                unitOrgNum = tbContext.body.qrinfo.ext[Constants.Get(2081368)];
                            }
                            catch (Exception)
                            {
                            }
                        }
                        return RtnMsg.Good;
                    }
                    return RtnMsg.Error(ErrorCodes.GeneralFailure, Constants.Get(211692));
                }
            }
            catch (Exception ex)
            {
                return RtnMsg.Error("", ex.Message);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool IsNeedCheckCertEncrypt()
        {
            // Always reports that the encryption certificate does not need to be checked.
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string GetUnitOrgNum()
        {
            // Holds an empty string until ProcessTBFileRequest finds the unit number in the
            // dialog's ext data.
            return unitOrgNum;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CaProvider()
        {
            extraValues = new string[]
            {
                "",
                ""
            };
            deviceNum = "";
            sessionKey = "";
            sessionId = "";
            // This initial value is what ProcessTBFileRequest later formats with the server URL.
            serviceUrl = Constants.Get(211724);
            // Missing settings leave these fields null. EpClientJS reads the same three keys
            // again.
            appId = ConfigurationManager.AppSettings[Constants.Get(3652016)];
            appSecret = ConfigurationManager.AppSettings[Constants.Get(3652048)];
            serviceCode = ConfigurationManager.AppSettings[Constants.Get(3652082)];
            // Convert.ToInt32 yields 0 for a missing setting but throws FormatException for
            // non-numeric text, and that exception escapes the constructor.
            encryptType = Convert.ToInt32(ConfigurationManager.AppSettings[Constants.Get(3652114)]);
            unitOrgNum = "";
        }
    }
}
