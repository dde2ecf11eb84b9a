/*
 * Adapts certificates picked through a selection dialog to the CA provider base class.
 * ProcessTBFileRequest shows a CertSelectForm and, on OK, stores the signing and encryption
 * certificates, device number, app credentials and a formatted server URL in instance fields. Many
 * other overrides read those fields: the certificate getters and GetCertUnitName, GetCerType,
 * GetUnitOrgNum and IsPersionalKey parse the signing certificate's subject and issuer against
 * lookup strings, and GetSignatureInfo posts a token-authenticated request to the stored URL.
 * CAInit and CAClose clear both certificates, so members that dereference signCert unchecked need
 * a successful selection first.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using NorvoBex;
using Newtonsoft.Json.Linq;
using AlvorioServiceSecurity.Util;
using AlvorioServiceSecurity.Auth;
using ResourceStrings;

namespace CertificateClient
{
    class CaProviderBase : CaAbstractions.CaProviderBase
    {
        /// <summary>
        /// Returned as-is by GetProgID, so callers always get this same two-element array.
        /// </summary>
        string[] progIds = { "", "" };
        /// <summary>
        /// Set only by ProcessTBFileRequest and cleared by CAInit and CAClose; the getters, signing
        /// info and unit-name parsing all read it.
        /// </summary>
        X509Certificate2 signCert;
        /// <summary>
        /// Only GetCertEncrypt reads this field, and it does so without a null check.
        /// </summary>
        X509Certificate2 encryptCert;
        string deviceNum = "";
        string appId = "";
        string appSecret = "";
        /// <summary>
        /// Passed to string.Format in ProcessTBFileRequest, which fills it with the context's
        /// server address and stores the result back here for GetSignatureInfo to post to.
        /// </summary>
        string serverUrl = StringLookup.Get(211724);

        public override int CAType()
        {
            return 195;
        }

        public override bool URLProtocolSupport
        {
            get
            {
                return false;
            }
        }

        public override string[] GetProgID()
        {
            return progIds;
        }

        /// <summary>
        /// Both certificate fields are cleared, so until ProcessTBFileRequest runs again,
        /// GetCertSN, GetCertValidDate and the other unchecked getters throw
        /// NullReferenceException.
        /// </summary>
        public override int CAInit(int type)
        {
            signCert = null;
            encryptCert = null;
            return 1;
        }

        public override void CAClose()
        {
            signCert = null;
            encryptCert = null;
        }

        public override int CertInit(int type, string p10_alg, string p10_dn)
        {
            return 1;
        }

        public override string GetCertSN()
        {
            // Requires signCert to be set; the serial number is lower-cased so that it has the
            // same form as the value GetSignatureInfo sends.
            return signCert.SerialNumber.ToLower();
        }

        //公司名
        public override string GetCertUnitName()
        {
            // With no certificate loaded this returns an empty string instead of throwing, unlike
            // GetCertSN.
            if (signCert == null)
            {
                return "";
            }
            string unitName = "";
            // The first step picks a base name, either from the certificate extensions or from the
            // subject text after a lookup marker; the later steps may replace it or cut out one
            // '@'-separated segment of it.
            if (signCert.Subject.Contains(StringLookup.Get(2440512))
                || signCert.Issuer.ToUpper().Contains(StringLookup.Get(80388)))
            {
                unitName = GetUnitNameFromExtensions();
            }
            else
            {
                string subject = signCert.Subject;
                // If the marker is absent, Math.Max on the next line keeps the comma search from
                // starting at -1.
                int indexOu = subject.IndexOf(StringLookup.Get(636426));
                int indexDot = subject.IndexOf(",", Math.Max(indexOu, 0));
                // When the marker is absent, IndexOf returns -1, so the substring starts at 2 and
                // takes the text from there to the first comma.
                if (indexDot == -1)
                {
                    // Three characters past the marker's start are skipped, so the name runs from
                    // there to the end of the subject.
                    unitName = subject.Substring(indexOu + 3, subject.Length - indexOu - 3);
                }
                else
                {
                    unitName = subject.Substring(indexOu + 3, indexDot - indexOu - 3);
                }
            }

            // This override replaces whatever the first step produced, but only when the issuer
            // matches; here there is no Math.Max guard, so a subject without the marker makes
            // IndexOf(",", -1) throw.
            if (signCert.Issuer.ToUpper().Contains(StringLookup.Get(331764)))
            {
                string subjectText = signCert.Subject;
                int indexOu = subjectText.IndexOf(StringLookup.Get(827794));
                int indexDot = subjectText.IndexOf(",", indexOu);
                if (indexDot == -1)
                {
                    unitName = subjectText.Substring(indexOu + 3, subjectText.Length - indexOu - 3);
                }
                else
                {
                    unitName = subjectText.Substring(indexOu + 3, indexDot - indexOu - 3);
                }
            }

            // The '@' handling depends on the first segment: for a name "P@Q@R" whose first
            // segment equals the lookup value, the result is "R"; for any other first segment it
            // is "Q". A name with too few segments throws IndexOutOfRangeException, and this
            // method does not catch it.
            if (signCert.Issuer.ToUpper().Contains(StringLookup.Get(80400)) && !signCert.Subject.Contains(StringLookup.Get(2440512)) &&
                  StringLookup.Get(1371852).Equals(unitName.Split('@')[0]))
            {
                unitName = unitName.Split('@')[2];
            }
            else if (signCert.Issuer.ToUpper().Contains(StringLookup.Get(80400)) &&
                  !StringLookup.Get(1371852).Equals(unitName.Split('@')[0]) && !signCert.Subject.Contains(StringLookup.Get(2440512)))
            {
                unitName = unitName.Split('@')[1];
            }
            else if (signCert.Issuer.ToUpper().Contains(StringLookup.Get(3030244))
              && unitName.Contains(StringLookup.Get(3030244)))
            {
                unitName = unitName.Split('@')[1];
            }

            // Runs after the branches above, so for an issuer that matches both groups it takes
            // the first segment of the already-reduced name.
            if (signCert.Issuer.ToUpper().Contains(StringLookup.Get(3030256))
                || signCert.Issuer.ToUpper().Contains(StringLookup.Get(3030274)))
            {
                unitName = unitName.Split('@')[0];
            }

            return unitName;
        }

        //证书到期时间
        public override string GetCertValidDate()
        {
            // The expiry date is formatted with a lookup format string, so the text shape depends
            // on that value and the current culture.
            return signCert.NotAfter.ToString(StringLookup.Get(70282));
        }

        //证书DN
        public override string GetCertDN(string type)
        {
            // Returns the issuer name whatever type is passed in.
            return signCert.Issuer;
        }

        public override string GetCertConext()
        {
            // Exports only the public certificate as DER and encodes it in Base64;
            // GetUnitNameFromExtensions reloads a certificate from this text.
            return Convert.ToBase64String(signCert.Export(X509ContentType.Cert));
        }


        /// <summary>
        /// bHash is not used; the result is whatever ComFunction.HashString makes of the text.
        /// </summary>
        public override string SignData(string text, short bHash)
        {
            string signstr = "";
            try
            {
                signstr = ComFunction.HashString(text);
            }
            catch (System.Exception ex)
            {
                // The log entry holds the message, the stack trace and the input text, and an
                // empty string tells the caller that it failed.
                WriteLog(CABase.LogLevel.Error, StringLookup.Get(3030286) + ex.Message + System.Environment.NewLine + StringLookup.Get(3030316) + ex.StackTrace + StringLookup.Get(2168558) + text);
                return "";
            }

            return signstr;
        }

        public override string DataVerify(string text, string cert, string signature, short bType, string oid, short d_alg, short sMAlg)
        {

            // cert and signature must be valid Base64; Convert.FromBase64String throws
            // FormatException otherwise, and nothing here catches it.
            if (ComFunction.VerifySignature(Convert.FromBase64String(cert), System.Text.Encoding.UTF8.GetBytes(text), Convert.FromBase64String(signature), StringLookup.Get(2168576)).IsGood)
            {
                return StringLookup.Get(11324);
            }
            else
            {
                return StringLookup.Get(69870);
            }
        }


        public override string DataVerifyOnServer(string text, string cert, string signature)
        {
            try
            {
                // The first attempt checks the signature over the UTF-8 bytes of text; if that
                // fails, the second treats text as Base64 and checks the decoded bytes, so either
                // form of input can pass.
                if (EpSignature.epsignature.utils.GMUtil.verifyByCert(EpSignature.epsignature.utils.Base64Util.decode(signature), System.Text.Encoding.UTF8.GetBytes(text), EpSignature.epsignature.utils.Base64Util.decode(cert)))
                {
                    return StringLookup.Get(69870);
                }
                else
                {
                    if (EpSignature.epsignature.utils.GMUtil.verifyByCert(EpSignature.epsignature.utils.Base64Util.decode(signature), EpSignature.epsignature.utils.Base64Util.decode(text), EpSignature.epsignature.utils.Base64Util.decode(cert)))
                    {
                        return StringLookup.Get(69870);
                    }
                    else
                    {
                        return StringLookup.Get(11324);
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception, such as bad Base64 in one of the arguments, is logged and
                // reported with the same string as a failed check.
                WriteLog(CABase.LogLevel.Error, StringLookup.Get(3030340) + e.Message + System.Environment.NewLine + StringLookup.Get(3030316) + e.StackTrace);
                return StringLookup.Get(11324);
            }
        }
        public override string GetCertEncrypt()
        {
            // Requires an encryption certificate from ProcessTBFileRequest; without one this
            // throws NullReferenceException.
            return Convert.ToBase64String(encryptCert.Export(X509ContentType.Cert));
        }

        public override string GetEncryptSK(string dKey, string cKeyFilePath)
        {
            // The certificate bytes come from the file at cKeyFilePath and the plaintext is dKey
            // as UTF-8; File.ReadAllBytes throws on a missing or unreadable file, and that is not
            // caught here.
            NorvoBex.TBFile.RtnMsg retMsg = ComFunction.EncryptToCert(File.ReadAllBytes(cKeyFilePath), System.Text.Encoding.UTF8.GetBytes(dKey));
            if (retMsg.IsGood)
            {
                return retMsg.RtnContent;
            }
            else
            {
                // A failed encryption gives an empty string, and the RtnMsg error details are
                // dropped.
                return "";
            }
        }

        public override string GetDecryptSK(string encryptedKey)
        {
            return "";
        }


        public override string ZhengShuType()
        {
            return StringLookup.Get(69864);
        }

        public override StringBuilder EpClientJS()
        {
            StringBuilder script = new StringBuilder();
            // The token value falls back to a lookup default when the app setting is absent or
            // empty, and an ExtInfo entry can override it in the loop below.
            string tokenStr = System.Configuration.ConfigurationManager.AppSettings[StringLookup.Get(12620)];
            if (string.IsNullOrEmpty(tokenStr))
            {
                tokenStr = StringLookup.Get(12644);
            }

            string sn = "";
            if (ExtInfo != null)
            {

                // Keys are matched one by one against lookup strings; a matching key sets sn or
                // tokenStr, and keys that match none are ignored.
                foreach (string key in ExtInfo.Keys)
                {
                    if (key == StringLookup.Get(96180))
                    {
                        sn = ExtInfo[key].ToString();
                    }
                    else if (key == StringLookup.Get(96212))
                    {
                        ExtInfo[key].ToString();
                    }
                    else if (key == StringLookup.Get(96228))
                    {
                        tokenStr = ExtInfo[key].ToString();
                    }
                }
            }

            // When a custom layout is in use nothing is appended, so the caller gets an empty
            // StringBuilder.
            if (!UseCustomLayOut)
            {
                script.AppendLine(StringLookup.Get(12668));
                // The serial value from ExtInfo and the token value go into the first generated
                // line; sn stays empty when ExtInfo is null or has no matching key.
                script.AppendLine(StringLookup.Get(2830820) + sn + StringLookup.Get(2831118) + tokenStr + StringLookup.Get(2831152) + tokenStr + StringLookup.Get(3030362));

                script.AppendLine(StringLookup.Get(178612));
                script.AppendLine(StringLookup.Get(211512));

                if (IsIEBrowser)
                {
                    script.AppendLine(StringLookup.Get(991634));
                    script.AppendLine(StringLookup.Get(991782));
                    script.AppendLine(StringLookup.Get(991972));
                    script.AppendLine(StringLookup.Get(3056652));
                    script.AppendLine(StringLookup.Get(3056822));
                }
                else
                {
                    // In the non-IE branch, two more app settings, each with a lookup default,
                    // supply values that are spliced into the first line of this branch.
                    string tokenName = System.Configuration.ConfigurationManager.AppSettings[StringLookup.Get(2779564)];
                    if (string.IsNullOrEmpty(tokenName))
                    {
                        tokenName = StringLookup.Get(2779588);
                    }

                    string ocxLayOut = System.Configuration.ConfigurationManager.AppSettings[StringLookup.Get(2779624)];
                    if (string.IsNullOrEmpty(ocxLayOut))
                    {
                        ocxLayOut = StringLookup.Get(2779650);
                    }
                    script.AppendLine(StringLookup.Get(2793642) + tokenName + StringLookup.Get(2793706) + ocxLayOut + StringLookup.Get(2793752) + ocxLayOut + StringLookup.Get(3056980));

                    script.AppendLine(StringLookup.Get(2796220));
                    script.AppendLine(StringLookup.Get(2796672));
                    script.AppendLine(StringLookup.Get(2797102));
                    script.AppendLine(StringLookup.Get(3059496));
                    script.AppendLine(StringLookup.Get(2797734));
                    script.AppendLine(StringLookup.Get(2798048));
                    script.AppendLine(StringLookup.Get(2798350));
                    script.AppendLine(StringLookup.Get(2798688));
                    script.AppendLine(StringLookup.Get(2798990));
                    script.AppendLine(StringLookup.Get(2799336));
                    script.AppendLine(StringLookup.Get(2799740));
                    script.AppendLine(StringLookup.Get(3059786));
                }
            }
            return script;

        }


        /// <summary>
        /// For IE browsers nothing is appended; otherwise one line is built around the web
        /// application's path, which needs a current HttpContext or the access throws.
        /// </summary>
        public override StringBuilder EpClientObj()
        {
            StringBuilder script = new StringBuilder();
            if (!IsIEBrowser)
            {
                string scriptPath = System.Web.HttpContext.Current.Request.ApplicationPath
          + StringLookup.Get(306700);
                script.AppendLine(StringLookup.Get(306706) + scriptPath + StringLookup.Get(1181084));
            }
            return script;
        }


        public override int CheckUserPin(string pin)
        {
            // Always returns 2, whatever pin is given.
            return 2;
        }

        public override int GetCerType()
        {
            // With no certificate loaded this returns 2.
            if (signCert == null)
            {
                return 2;
            }
            // The issuer is upper-cased and the subject lower-cased, so the lookup markers
            // compared against each only match in that case.
            string issuer = signCert.Issuer.ToUpper();
            string subject = signCert.Subject.ToLower();
            if (issuer.Contains(StringLookup.Get(1432132)))
            {
                if (subject.Contains(StringLookup.Get(1432144)))
                {
                    return 1;
                }
                else
                {
                    return 2;
                }

            }
            else if (issuer.Contains(StringLookup.Get(80400)))
            {
                // Takes the first character of the second '@'-separated subject segment; a subject
                // without '@', or with an empty second segment, throws here because this method
                // has no catch.
                if (subject.Split('@')[1].Substring(0, 1) == StringLookup.Get(69870))
                {
                    return 2;
                }
                else
                {
                    return 1;
                }

            }
            else
            {
                return 1;
            }
        }

        public override NorvoBex.WelveLioType.EpCertType CertType()
        {
            return NorvoBex.WelveLioType.EpCertType.MPDoubleCert;
        }

        /// <summary>
        /// On OK the result is Good even when the context carries no certificate object, in which
        /// case the stored fields keep their earlier values.
        /// </summary>
        public override NorvoBex.TBFile.RtnMsg ProcessTBFileRequest(NorvoBex.TBFile.TBFileCAContext tbFileCAContext)
        {
            try
            {
                ComFunction.ShowLog(StringLookup.Get(3060292) + tbFileCAContext.AppId);

                // The form is disposed when the using block ends, whichever way the dialog closed.
                using (NorvoBex.TBFile.CertSelectForm frm = new NorvoBex.TBFile.CertSelectForm(tbFileCAContext.AppName, tbFileCAContext.AppUrl))
                {
                    frm.FormBorderStyle = FormBorderStyle.None;
                    frm.StartPosition = FormStartPosition.CenterScreen;
                    frm.SetContext(tbFileCAContext);
                    if (frm.ShowDialog() == DialogResult.OK)
                    {
                        // Each link of the context chain is checked, because any of them may be
                        // null after the dialog.
                        if (tbFileCAContext.body != null && tbFileCAContext.body.qrinfo != null && tbFileCAContext.body.qrinfo.certobject != null)
                        {
                            // The certificate text is PEM or the Base64 of the DER.
                            signCert = CertFromText(tbFileCAContext.body.qrinfo.certobject.signcert);
                            encryptCert = CertFromText(tbFileCAContext.body.qrinfo.certobject.decryptcert);
                            
                            deviceNum = tbFileCAContext.body.qrinfo.certobject.devicenum;
                            appId = tbFileCAContext.AppId;
                            appSecret = tbFileCAContext.AppSecret;
                            // Once this runs, the field no longer holds the lookup template, so a
                            // later selection formats the already-formatted URL.
                            serverUrl = string.Format(serverUrl, tbFileCAContext.mp_serverurl);
                        }
                        return NorvoBex.TBFile.RtnMsg.Good;
                    }
                    else
                    {
                        // A cancelled or otherwise non-OK dialog gives GeneralFailure with a
                        // lookup message.
                        return NorvoBex.TBFile.RtnMsg.Error(NorvoBex.TBFile.ErrorCodes.GeneralFailure, StringLookup.Get(211692));
                    }
                }

            }
            catch (Exception e)
            {
                // Exceptions come back as an error result with an empty code and the exception
                // message rather than being rethrown.
                return NorvoBex.TBFile.RtnMsg.Error("", e.Message);
            }


        }

        public override string GetDeviceNum()
        {
            return deviceNum;
        }

        public override string GetUnitOrgNum()
        {
            string orgNum = "";
            if (signCert == null)
            {
                return "";
            }
            string issuer = signCert.Issuer.ToUpper();
            string subject = signCert.Subject.ToLower();
            // The first '@' segment of the lower-cased subject must differ from the lookup value;
            // the second segment minus its first character is returned, so "x@y123" gives "123".
            if (issuer.Contains(StringLookup.Get(80400)) && !StringLookup.Get(1371852).Equals(subject.Split('@')[0]))
            {
                orgNum = subject.Split('@')[1].Substring(1);
            }
            return orgNum;
        }

        public override string GetCertSKID()
        {
            return "";
        }

        public override string GetSignatureInfo(string data)
        {
            string signatureInfo = "";
            try
            {
                string certSn = signCert.SerialNumber.ToLower();
                long timestamp = ComFunction.GetUTCTime();
                // The token is built from the stored app id and secret with a lifetime argument of
                // 120; both come from ProcessTBFileRequest, so before it has run they are empty
                // strings.
                string token = TokenAuth.CreateToken(new Mac(appId, System.Text.Encoding.UTF8.GetBytes(appSecret)), 120L);
                string template = StringLookup.Get(3060382);
                // The lookup template receives app id, timestamp, token and certificate serial as
                // arguments 0 to 3.
                string requestBody = string.Format(template, appId, timestamp, token, certSn);
                NorvoBex.TBFile.RtnMsg response = ComFunction.PostMsg(serverUrl, System.Text.Encoding.UTF8.GetBytes(requestBody));
                string[] parts = new string[4];
                // Each item of the response's nested array gives a value and a kind, and the kind
                // chooses its slot: three lookup kinds map to slots 0, 2 and 1, and any other kind
                // goes to slot 3. A later item of the same kind overwrites the earlier one.
                foreach (JToken item in JObject.Parse(response.RtnContent)[StringLookup.Get(1190060)][StringLookup.Get(3060572)])
                {
                    string value = item[StringLookup.Get(982040)].ToString();
                    string kind = item[StringLookup.Get(982058)].ToString();
                    if (kind == StringLookup.Get(11324))
                    {
                        parts[0] = StringLookup.Get(3060586) + value;
                    }
                    else if (kind == StringLookup.Get(69864))
                    {
                        parts[2] = StringLookup.Get(3060614) + value;
                    }
                    else if (kind == StringLookup.Get(144))
                    {
                        parts[1] = StringLookup.Get(3060642) + value;
                    }
                    else
                    {
                        parts[3] = StringLookup.Get(3060670) + value;
                    }
                }
                // Non-empty slots are joined in slot order with a lookup separator and empty slots
                // are skipped: with only slots 1 and 3 filled the result is slot 1, the separator,
                // then slot 3.
                foreach (string part in parts)
                {
                    if (string.IsNullOrEmpty(signatureInfo) && !string.IsNullOrEmpty(part))
                    {
                        signatureInfo += part;
                    }
                    else if (!string.IsNullOrEmpty(signatureInfo) && !string.IsNullOrEmpty(part))
                    {
                        signatureInfo = signatureInfo + StringLookup.Get(346672) + part;
                    }
                }
            }
            catch (System.Exception ex)
            {
                // A failed post, a missing JSON key or a parse error is logged and gives an empty
                // string.
                WriteLog(CABase.LogLevel.Error, StringLookup.Get(3060692) + ex.Message + System.Environment.NewLine + StringLookup.Get(3030316) + ex.StackTrace);
                return "";
            }
            return signatureInfo;
        }

        public override bool IsPersionalKey()
        {
            try
            {
                // The first check excludes one subject pattern before the general issuer check
                // below returns true for that issuer.
                if (signCert.Issuer.ToUpper().Contains(StringLookup.Get(444974)) && signCert.Subject.Contains(StringLookup.Get(3060726)))
                {
                    return false;
                }
                if (signCert.Issuer.ToUpper().Contains(StringLookup.Get(444974)))
                {
                    return true;
                }
                string organization = "";
                string organizationUnit = "";
                // The organization and unit values are each cut from the subject after their own
                // lookup marker, skipping two and three characters respectively, up to the next
                // comma.
                if (signCert.Subject.Contains(StringLookup.Get(416754)))
                {
                    string subject = signCert.Subject;
                    int indexO = subject.IndexOf(StringLookup.Get(416754));
                    int indexDot = subject.IndexOf(',', indexO);
                    if (indexDot == -1)
                    {
                        organization = subject.Substring(indexO + 2, subject.Length - indexO - 2);
                    }
                    else
                    {
                        organization = subject.Substring(indexO + 2, indexDot - indexO - 2);
                    }
                }
                if (signCert.Subject.Contains(StringLookup.Get(636426)))
                {
                    string subject = signCert.Subject;
                    int indexOu = subject.IndexOf(StringLookup.Get(636426));
                    int indexDot = subject.IndexOf(',', indexOu);
                    if (indexDot == -1)
                    {
                        organizationUnit = subject.Substring(indexOu + 3, subject.Length - indexOu - 3);
                    }
                    else
                    {
                        organizationUnit = subject.Substring(indexOu + 3, indexDot - indexOu - 3);
                    }
                }
                // A subject with neither marker leaves both strings empty, so they compare equal
                // and the result is false.
                if (organization.Equals(organizationUnit))
                {
                    return false;
                }
                return true;
            }
            catch (System.Exception)
            {
                // Any exception, including a null signCert, gives false.
                return false;
            }
        }

        #region 私有函数
        /// <summary>
        /// This method loads a fresh copy of the exported certificate, so it depends on
        /// GetCertConext and a non-null signCert.
        /// </summary>
        private string GetUnitNameFromExtensions()
        {
                    try
                    {
                        string unitName = "";
                        // The loaded copy is searched in three ways, chosen by subject and issuer
                        // markers; in each, when several extensions match, the last one wins.
                        X509Certificate2 cert = CertFromText(GetCertConext());
                        if (cert.Subject.Contains(StringLookup.Get(80400)) && cert.Subject.Contains(StringLookup.Get(2432920)))
                        {
                            X509ExtensionEnumerator extEnumerator = cert.Extensions.GetEnumerator();
                            while (extEnumerator.MoveNext())
                            {
                                X509Extension ExtX509 = extEnumerator.Current;
                                if (ExtX509.Oid.Value == StringLookup.Get(2432944))
                                {
                                    string OtherName = System.Text.Encoding.UTF8.GetString(ExtX509.RawData);
                                    // The raw extension bytes are decoded as UTF-8 and their first
                                    // two characters dropped.
                                    unitName = OtherName.Substring(0x02);
                                }
                            }
                        }else if (cert.Issuer.Contains(StringLookup.Get(2946106)))
                        {
                            //获取扩展项
                            X509ExtensionEnumerator extEnumerator = cert.Extensions.GetEnumerator();
                            while (extEnumerator.MoveNext())
                            {
                                X509Extension ExtX509 = extEnumerator.Current;
                                // When this extension is present and the subject carries the
                                // marker, the name is the text after the separator in the matching
                                // comma-separated subject part.
                                if (ExtX509.Oid.Value == StringLookup.Get(80490)&&cert.Subject.Contains(StringLookup.Get(1456104)))
                                {
                                    string[] subjectstr = cert.Subject.Split(',');
                                    foreach (string subject in subjectstr)
                                    {
                                        if (subject.Trim().StartsWith(StringLookup.Get(1456104)))
                                            unitName = subject.Trim().Substring(subject.Trim().IndexOf(StringLookup.Get(1357004)) + 1);
                                    }
                                }
                            }
                        }
                        else
                        {
                            string extensionValue = "";
                            X509ExtensionEnumerator extEnumerator = cert.Extensions.GetEnumerator();
                            while (extEnumerator.MoveNext())
                            {
                                X509Extension ExtX509 = extEnumerator.Current;
                                if (ExtX509.Oid.Value == StringLookup.Get(80704))
                                {
                                    extensionValue = System.Text.Encoding.UTF8.GetString(ExtX509.RawData);
                                }
                            }
                            // Here the extension only decides whether to look; the name itself
                            // still comes from a subject part that starts with a lookup marker.
                            if (extensionValue.Contains(StringLookup.Get(81140)))
                            {
                                string[] subjectstr = cert.Subject.Split(',');
                                foreach (string subject in subjectstr)
                                {
                                    if (subject.Trim().StartsWith(StringLookup.Get(1357010)))
                                        unitName = subject.Trim().Substring(subject.Trim().IndexOf(StringLookup.Get(1357004)) + 1);
                                }
                            }
                        }

                        // An empty result from every branch falls back to subject parsing.
                        if (unitName == "")
                        {
                            unitName = GetUnitNameFromSubject();
                        } 
                        
                        return unitName;
                    }
                    catch (System.Exception ex)
                    {
                        // Errors, including a failed reload of the exported certificate, are
                        // logged and give an empty string.
                        WriteLog(CABase.LogLevel.Error, StringLookup.Get(3060316) + ex.Message + System.Environment.NewLine + StringLookup.Get(3060354) + ex.StackTrace);
                        return "";
                    }
        }
        private string GetUnitNameFromSubject()
        {
            try
            {
                if (signCert == null)
                {
                    return "";
                }
                string uniName = "";
                string subject = signCert.Subject;
                // For this issuer the value after the marker must contain '@' and the second
                // segment is returned; otherwise the text after a different marker, past two
                // characters, is returned whole.
                if (signCert.Issuer.ToUpper().Contains(StringLookup.Get(80400)))
                {
                    int indexOu = subject.IndexOf(StringLookup.Get(636426));

                    // A subject without the marker gives IndexOf(",", -1), which throws; the catch
                    // below turns that into an empty string.
                    int indexDot = subject.IndexOf(",", indexOu);
                    if (indexDot == -1)
                    {
                        uniName = subject.Substring(indexOu + 3, subject.Length - indexOu - 3);
                    }
                    else
                    {
                        uniName = subject.Substring(indexOu + 3, indexDot - indexOu - 3);
                    }
                    return uniName.Split('@')[1];
                }
                else
                {
                    int indexOu = subject.IndexOf(StringLookup.Get(416754));

                    int indexDot = subject.IndexOf(",", indexOu);
                    if (indexDot == -1)
                    {
                        uniName = subject.Substring(indexOu + 2, subject.Length - indexOu - 2);
                    }
                    else
                    {
                        uniName = subject.Substring(indexOu + 2, indexDot - indexOu - 2);
                    }
                    return uniName;
                }


            }
            catch (System.Exception ex)
            {
                WriteLog(CABase.LogLevel.Error, StringLookup.Get(3060316) + ex.Message + System.Environment.NewLine + StringLookup.Get(3060354) + ex.StackTrace);
                return "";
            }
        }

        #endregion
    }
}
