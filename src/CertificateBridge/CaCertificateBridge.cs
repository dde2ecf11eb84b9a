/*
 * Implements a certificate provider that sends each certificate, signing, verification and key
 * operation either to a COM object or to an inner backend provider. The COM object is created by
 * CLSID and driven through late-bound reflection calls. CAInit must run first: it creates the COM
 * object held in xsApi, initializes the backend, then creates a second COM object held in
 * svsControl. CertInit opens the COM object; if that throws, it probes svsControl, and if the
 * probe succeeds it switches useXsApi off so later calls go to the backend. The needsReinit flag
 * is raised after a successful DataVerify and makes the next guarded call repeat CertInit before
 * it uses xsApi. Member names, arguments and result texts all come from numeric lookups in
 * ResourceStrings.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CaVendor6;
namespace CertificateBridge
{
    /// <summary>
    /// Most overrides return a constant, delegate to fallbackProvider, or call xsApi through
    /// Type.InvokeMember. A wrong member name or argument list therefore shows up only at run time,
    /// as an exception that the calling method catches and logs.
    /// </summary>
    class CaCertificateBridge : CaAbstractions.CaProviderBase
    {
        /// <summary>
        /// Created with the instance and used for every call while useXsApi is false. CAInit and
        /// CAClose forward to it on every path, and DataVerifyOnServer always consults it first.
        /// </summary>
        private CaVendor6Backend fallbackProvider = new CaVendor6Backend();

        /// <summary>
        /// Starts true and is set to false only by CertInit, when the COM open throws and the
        /// svsControl probe returns a non-empty string. Nothing in this class sets it back, so the
        /// switch lasts for the object's lifetime.
        /// </summary>
        bool useXsApi = true;
        /// <summary>
        /// Raised by a successful DataVerify on the COM path and cleared by a successful CertInit.
        /// While it is true, each guarded method calls CertInit first and returns an empty string
        /// unless that call returns 1.
        /// </summary>
        bool needsReinit = false;

        /// <summary>
        /// Null until CAInit creates it, and null again after CAClose. A method that uses it while
        /// it is null throws NullReferenceException, which that method's catch turns into a logged
        /// empty or failure result.
        /// </summary>
        private object xsApi = null;
        /// <summary>
        /// Used only by CertInit's exception branch, as a second probe. It stays null if CAInit
        /// failed before creating it.
        /// </summary>
        private object svsControl = null;

        /// <summary>
        /// Resolved once when the type is initialized. UserPin goes to the COM open and decrypt
        /// members and UserPin2 goes to the verify member. EpClientJS writes all four static
        /// strings into the script it builds.
        /// </summary>
        private static string UserPin = ResourceStrings.StringLookup.R8Cb3r2Forv(4019240);
        private static string UserPin2 = ResourceStrings.StringLookup.R8Cb3r2Forv(287628);

        /// <summary>
        /// Passed as the second argument to the sign member and as the fourth argument to the
        /// verify member.
        /// </summary>
        private static string SignAppId = ResourceStrings.StringLookup.R8Cb3r2Forv(4019344);

        /// <summary>
        /// Passed with the data as the second argument of the encrypt member in GetEncryptSK.
        /// </summary>
        private static string EncryptKey = ResourceStrings.StringLookup.R8Cb3r2Forv(96074);

        /// <summary>
        /// GetProgID returns this array instance itself, so a caller that changes an element
        /// changes what later calls return.
        /// </summary>
        string[] progIds = new string[] { "107DCDFE-C74C-44F9-A2DE-DCCA2F94DE7F", "E92E0C8E-CD79-4178-9D62-89560E5A2C02" };

        public override int CAType()
        {
            // Fixed type code. The guarded methods also pass it as the caType argument of
            // CertInit, which does not read that argument.
            return 344;
        }

        public override string[] GetProgID()
        {
            return progIds;
        }

        public override int CAInit(int caType)
        {

            try
            {
                // The COM object is created before the backend is initialized, so a failure here
                // returns 0 without ever calling fallbackProvider.CAInit.
                Type xsApiType = NorvoBex.ComFunction.GetTypeFromCLSID(new Guid(ResourceStrings.StringLookup.R8Cb3r2Forv(4007486)));

                xsApi = Activator.CreateInstance(xsApiType);

                // The method's result is the backend's result; nothing from the COM objects
                // contributes to it.
                int ret = fallbackProvider.CAInit(caType);

                // If creating this second object throws, the backend is already initialized, yet
                // the catch still makes the method report 0.
                Type svsType = NorvoBex.ComFunction.GetTypeFromCLSID(new Guid(ResourceStrings.StringLookup.R8Cb3r2Forv(980596)));

                svsControl = Activator.CreateInstance(svsType);

                return ret;
            }
            catch (Exception ex)
            {
                ShowLog(ResourceStrings.StringLookup.R8Cb3r2Forv(4007562) + ex.Message + Environment.NewLine + ResourceStrings.StringLookup.R8Cb3r2Forv(4007594) + ex.StackTrace);
                // Zero signals failure to callers; the exception message and stack trace go to
                // ShowLog.
                return 0;

            }
        }
        public override int CertInit(int caType, string option, string extra)
        {
            try
            {
                // Both open calls pass empty strings as the first three arguments and UserPin as
                // the last. The caType, option and extra parameters are not used.
                object firstResult = xsApi.GetType().InvokeMember(ResourceStrings.StringLookup.R8Cb3r2Forv(332144),
                            System.Reflection.BindingFlags.InvokeMethod, null, xsApi, new object[] { "", "", "", UserPin });
                object secondResult = xsApi.GetType().InvokeMember(ResourceStrings.StringLookup.R8Cb3r2Forv(332990), System.Reflection.BindingFlags.InvokeMethod, null, xsApi, new object[] { "", "", "", UserPin });
                // Both results must unbox to true. A false from either returns 0 without trying
                // svsControl. A result that is not a bool throws InvalidCastException and so does
                // reach the catch branch.
                if ((bool)firstResult && (bool)secondResult)
                {
                    // Clearing the flag here is what stops the guarded methods from reopening on
                    // every call after a verify.
                    needsReinit = false;
                    return 1;
                }

                return 0;
            }
            catch
            {
                // Reached when xsApi is null, when either member call throws, or when a result is
                // not a bool.
                try
                {
                    // If the probe returns null, ToString throws; the inner catch logs that and
                    // returns 0.
                    string result = svsControl.GetType().InvokeMember(ResourceStrings.StringLookup.R8Cb3r2Forv(993064),
                            System.Reflection.BindingFlags.InvokeMethod, null, svsControl, new object[] { 0 }).ToString();
                    if (!string.IsNullOrEmpty(result))
                    {
                        // A non-empty probe result moves all later guarded calls to
                        // fallbackProvider. This call itself returns 1 without opening anything on
                        // the backend.
                        useXsApi = false;
                        return 1;
                    }
                    return 0;
                }
                catch (Exception e1)
                {
                    ShowLog(ResourceStrings.StringLookup.R8Cb3r2Forv(4007622) + e1.Message + Environment.NewLine + ResourceStrings.StringLookup.R8Cb3r2Forv(4007594) + e1.StackTrace);
                    return 0;
                }
            }
        }

        public override void CAClose()
        {
            // Only xsApi is dropped. svsControl and both flags keep their values, so a later
            // CAInit replaces the COM objects while useXsApi stays as CertInit last left it.
            xsApi = null;
            fallbackProvider.CAClose();
        }

        public override string GetCertSN()
        {
            try
            {
                // With the COM path active, a re-open requested by DataVerify is done first. If
                // CertInit returns anything but 1, the query is skipped and an empty string is
                // returned.
                if (useXsApi)
                {
                    if (needsReinit)
                    {
                        if (CertInit(CAType(), "", "") != 1)
                        {
                            return "";
                        }
                    }
                    // The same query member serves GetCertSN, GetCertUnitName, GetCertValidDate,
                    // GetCertDN, GetCertConext and GetDeviceNum; only the argument lookup differs.
                    return (string)xsApi.GetType().InvokeMember(ResourceStrings.StringLookup.R8Cb3r2Forv(212070),
                            System.Reflection.BindingFlags.InvokeMethod, null, xsApi, new object[] { ResourceStrings.StringLookup.R8Cb3r2Forv(83302) });
                }
                return fallbackProvider.GetCertSN();
            }
            catch (Exception ex)
            {
                ShowLog(ResourceStrings.StringLookup.R8Cb3r2Forv(4007654) + ex.Message + Environment.NewLine + ResourceStrings.StringLookup.R8Cb3r2Forv(4007594) + ex.StackTrace);
                return "";
            }
        }


        public override string GetCertUnitName()
        {
            try
            {
                if (useXsApi)
                {
                    // Same re-open guard as GetCertSN, checked before the query.
                    if (needsReinit)
                    {
                        if (CertInit(CAType(), "", "") != 1)
                        {
                            return "";
                        }
                    }
                    string v = (string)xsApi.GetType().InvokeMember(ResourceStrings.StringLookup.R8Cb3r2Forv(212070),
                            System.Reflection.BindingFlags.InvokeMethod, null, xsApi, new object[] { ResourceStrings.StringLookup.R8Cb3r2Forv(212136) });
                    // Returns the text between the first and second '@'; for "a@b@c" that is "b".
                    // A value with no '@' makes the index throw, and the catch logs it and returns
                    // an empty string.
                    return v.Split('@')[1];
                }
                return fallbackProvider.GetCertUnitName();
            }
            catch (Exception ex)
            {
                ShowLog(ResourceStrings.StringLookup.R8Cb3r2Forv(4007690) + ex.Message + Environment.NewLine + ResourceStrings.StringLookup.R8Cb3r2Forv(4007594) + ex.StackTrace);
                return "";
            }
        }

        public override string GetCertSKID()
        {
            try
            {
                if (useXsApi)
                {
                    if (needsReinit)
                    {
                        if (CertInit(CAType(), "", "") != 1)
                        {
                            return "";
                        }
                    }
                    // Calls a different query member from the other getters. GetCertEncrypt calls
                    // this same member with the argument that GetCertConext passes to the shared
                    // query member.
                    return (string)xsApi.GetType().InvokeMember(ResourceStrings.StringLookup.R8Cb3r2Forv(4007728),
                            System.Reflection.BindingFlags.InvokeMethod, null, xsApi, new object[] { ResourceStrings.StringLookup.R8Cb3r2Forv(4007768) });
                }
                return fallbackProvider.GetCertSKID();
            }
            catch (Exception ex)
            {
                ShowLog(ResourceStrings.StringLookup.R8Cb3r2Forv(4007796) + ex.Message + Environment.NewLine + ResourceStrings.StringLookup.R8Cb3r2Forv(4007594) + ex.StackTrace);
                return "";
            }
        }

        public override string GetCertValidDate()
        {
            try
            {
                if (useXsApi)
                {
                    if (needsReinit)
                    {
                        if (CertInit(CAType(), "", "") != 1)
                        {
                            return "";
                        }
                    }
                    // Uses the shared query member with its own fixed argument lookup.
                    return (string)xsApi.GetType().InvokeMember(ResourceStrings.StringLookup.R8Cb3r2Forv(212070),
                            System.Reflection.BindingFlags.InvokeMethod, null, xsApi, new object[] { ResourceStrings.StringLookup.R8Cb3r2Forv(212192) });
                }
                return fallbackProvider.GetCertValidDate();
            }
            catch (Exception ex)
            {
                ShowLog(ResourceStrings.StringLookup.R8Cb3r2Forv(4007836) + ex.Message + Environment.NewLine + ResourceStrings.StringLookup.R8Cb3r2Forv(4007594) + ex.StackTrace);
                return "";
            }
        }

        public override string GetCertDN(string field)
        {
            try
            {
                if (useXsApi)
                {
                    if (needsReinit)
                    {
                        if (CertInit(CAType(), "", "") != 1)
                        {
                            return "";
                        }
                    }
                    // On the COM path the field parameter is not forwarded; the query always uses
                    // one fixed argument. The backend receives field.
                    return (string)xsApi.GetType().InvokeMember(ResourceStrings.StringLookup.R8Cb3r2Forv(212070),
                            System.Reflection.BindingFlags.InvokeMethod, null, xsApi, new object[] { ResourceStrings.StringLookup.R8Cb3r2Forv(212254) });
                }
                return fallbackProvider.GetCertDN(field);
            }
            catch (Exception ex)
            {
                ShowLog(ResourceStrings.StringLookup.R8Cb3r2Forv(4007876) + ex.Message + Environment.NewLine + ResourceStrings.StringLookup.R8Cb3r2Forv(4007594) + ex.StackTrace);
                return "";
            }
        }

        public override string GetCertConext()
        {
            try
            {
                if (useXsApi)
                {
                    if (needsReinit)
                    {
                        if (CertInit(CAType(), "", "") != 1)
                        {
                            return "";
                        }
                    }
                    return (string)xsApi.GetType().InvokeMember(ResourceStrings.StringLookup.R8Cb3r2Forv(212070),
                            System.Reflection.BindingFlags.InvokeMethod, null, xsApi, new object[] { ResourceStrings.StringLookup.R8Cb3r2Forv(212310) });
                }
                return fallbackProvider.GetCertConext();
            }
            catch (Exception ex)
            {
                ShowLog(ResourceStrings.StringLookup.R8Cb3r2Forv(4007916) + ex.Message + Environment.NewLine + ResourceStrings.StringLookup.R8Cb3r2Forv(4007594) + ex.StackTrace);
                return "";
            }
        }

        public override string SignData(string data, short flag)
        {
            try
            {
                if (useXsApi)
                {
                    if (needsReinit)
                    {
                        if (CertInit(CAType(), "", "") != 1)
                        {
                            return "";
                        }
                    }
                    // The COM sign member gets the data and SignAppId; flag is used only on the
                    // backend path.
                    return (string)xsApi.GetType().InvokeMember(ResourceStrings.StringLookup.R8Cb3r2Forv(480260),
                            System.Reflection.BindingFlags.InvokeMethod, null, xsApi, new object[] { data, SignAppId });
                }
                return fallbackProvider.SignData(data, flag);
            }
            catch (Exception ex)
            {
                // This log line also appends the input data after the stack trace.
                ShowLog(ResourceStrings.StringLookup.R8Cb3r2Forv(4007958) + ex.Message + Environment.NewLine + ResourceStrings.StringLookup.R8Cb3r2Forv(4007594) + ex.StackTrace + ResourceStrings.StringLookup.R8Cb3r2Forv(212438) + data);
                return "";
            }

        }

        public override string DataVerify(string data, string signedData, string certificate, short mode, string option, short flagA, short flagB)
        {
            try
            {
                if (useXsApi)
                {
                    // No re-open guard runs here. The verify member receives certificate,
                    // UserPin2, data, SignAppId and signedData, in that order.
                    if ((bool)xsApi.GetType().InvokeMember(ResourceStrings.StringLookup.R8Cb3r2Forv(480310),
                            System.Reflection.BindingFlags.InvokeMethod, null, xsApi, new object[] { certificate, UserPin2, data, SignAppId, signedData }))
                    {
                        // A successful verify marks the COM session for reopening, so the next
                        // guarded getter, SignData or GetDecryptSK runs CertInit first.
                        needsReinit = true;
                        // Success and failure are reported as two fixed lookup strings, not as a
                        // bool. Callers must compare against the same lookups, as
                        // DataVerifyOnServer does with the backend's result.
                        return ResourceStrings.StringLookup.R8Cb3r2Forv(11324);
                    }
                    return ResourceStrings.StringLookup.R8Cb3r2Forv(69870);
                }
                return fallbackProvider.DataVerify(data, signedData, certificate, mode, option, flagA, flagB);
            }
            catch (Exception ex)
            {
                ShowLog(ResourceStrings.StringLookup.R8Cb3r2Forv(4007984) + ex.Message + Environment.NewLine + ResourceStrings.StringLookup.R8Cb3r2Forv(4007594) + ex.StackTrace + ResourceStrings.StringLookup.R8Cb3r2Forv(212560) + data + ResourceStrings.StringLookup.R8Cb3r2Forv(212574) + signedData + ResourceStrings.StringLookup.R8Cb3r2Forv(212596) + certificate);
                // Any exception is reported as the failure string, so a caller cannot tell an
                // error from a failed check.
                return ResourceStrings.StringLookup.R8Cb3r2Forv(69870);
            }
        }


        public override string DataVerifyOnServer(string data, string signedData, string certificate)
        {
            // Uses a fresh COM object rather than xsApi, so this method does not depend on
            // CAInit's object and does not change needsReinit. It also runs whatever the value of
            // useXsApi.
            object td = null;
            try
            {
                // The backend's server-side check must return the success string first. Only then
                // is the same signature checked through the COM verify member, so both checks must
                // pass.
                if (fallbackProvider.DataVerifyOnServer(data, signedData, certificate) == ResourceStrings.StringLookup.R8Cb3r2Forv(11324))
                {
                    Type xsApiType = NorvoBex.ComFunction.GetTypeFromCLSID(new Guid(ResourceStrings.StringLookup.R8Cb3r2Forv(4007486)));

                    td = Activator.CreateInstance(xsApiType);

                    if ((bool)td.GetType().InvokeMember(ResourceStrings.StringLookup.R8Cb3r2Forv(480310),
                            System.Reflection.BindingFlags.InvokeMethod, null, td, new object[] { certificate, UserPin2, data, SignAppId, signedData }))
                    {
                        return ResourceStrings.StringLookup.R8Cb3r2Forv(11324);
                    }
                    return ResourceStrings.StringLookup.R8Cb3r2Forv(69870);
                }
                return ResourceStrings.StringLookup.R8Cb3r2Forv(69870);
            }
            catch (Exception ex)
            {
                ShowLog(ResourceStrings.StringLookup.R8Cb3r2Forv(4008010) + ex.Message + Environment.NewLine + ResourceStrings.StringLookup.R8Cb3r2Forv(4007594) + ex.StackTrace + ResourceStrings.StringLookup.R8Cb3r2Forv(212560) + data + ResourceStrings.StringLookup.R8Cb3r2Forv(212574) + signedData + ResourceStrings.StringLookup.R8Cb3r2Forv(212596) + certificate);
                return ResourceStrings.StringLookup.R8Cb3r2Forv(69870);
            }
            finally
            {
                // Only drops the local reference to the temporary COM object.
                td = null;
            }
        }



        public override string GetCertEncrypt()
        {
            try
            {
                if (useXsApi)
                {
                    if (needsReinit)
                    {
                        if (CertInit(CAType(), "", "") != 1)
                        {
                            return "";
                        }
                    }
                    return (string)xsApi.GetType().InvokeMember(ResourceStrings.StringLookup.R8Cb3r2Forv(4007728),
                            System.Reflection.BindingFlags.InvokeMethod, null, xsApi, new object[] { ResourceStrings.StringLookup.R8Cb3r2Forv(212310) });
                }
                return fallbackProvider.GetCertEncrypt();
            }
            catch (Exception ex)
            {
                ShowLog(ResourceStrings.StringLookup.R8Cb3r2Forv(4008044) + ex.Message + Environment.NewLine + ResourceStrings.StringLookup.R8Cb3r2Forv(4007594) + ex.StackTrace);
                return "";
            }
        }

        public override string GetEncryptSK(string data, string certFile)
        {

            // Unlike the other COM-path methods, this one runs no re-open guard. The file read
            // sits outside the try, so an exception from reading the file is not caught in this
            // method.
            if (useXsApi)
            {
                // File.Exists returns false for a null or empty path, so those paths take the
                // branch that encrypts without loading anything first.
                if (System.IO.File.Exists(certFile))
                {
                    ShowLog(ResourceStrings.StringLookup.R8Cb3r2Forv(4008086));
                    // Four fixed substrings are removed from the file text before it is handed to
                    // the load member.
                    string certText = System.IO.File.ReadAllText(certFile).Replace(ResourceStrings.StringLookup.R8Cb3r2Forv(84280), "").Replace(ResourceStrings.StringLookup.R8Cb3r2Forv(84338), "");
                    certText = certText.Replace(ResourceStrings.StringLookup.R8Cb3r2Forv(81686), "");
                    certText = certText.Replace(ResourceStrings.StringLookup.R8Cb3r2Forv(81692), "");

                    try
                    {


                        // The load member's return value is discarded; only an exception stops the
                        // encrypt call that follows.
                        xsApi.GetType().InvokeMember(ResourceStrings.StringLookup.R8Cb3r2Forv(95996),
                            System.Reflection.BindingFlags.InvokeMethod, null, xsApi, new object[] { certText });
                        return (string)xsApi.GetType().InvokeMember(ResourceStrings.StringLookup.R8Cb3r2Forv(96028),
                            System.Reflection.BindingFlags.InvokeMethod, null, xsApi, new object[] { data, EncryptKey });
                    }
                    catch (Exception ex)
                    {
                        ShowLog(ResourceStrings.StringLookup.R8Cb3r2Forv(4008118) + ex.Message + Environment.NewLine + ResourceStrings.StringLookup.R8Cb3r2Forv(4007594) + ex.StackTrace);
                        return "";
                    }
                }
                else
                {
                    ShowLog(ResourceStrings.StringLookup.R8Cb3r2Forv(4008152));
                    try
                    {
                        // Calls the encrypt member directly, with no load call first.
                        return (string)xsApi.GetType().InvokeMember(ResourceStrings.StringLookup.R8Cb3r2Forv(96028),
                            System.Reflection.BindingFlags.InvokeMethod, null, xsApi, new object[] { data, EncryptKey });
                    }
                    catch (Exception ex)
                    {
                        ShowLog(ResourceStrings.StringLookup.R8Cb3r2Forv(4008184) + ex.Message + Environment.NewLine + ResourceStrings.StringLookup.R8Cb3r2Forv(4007594) + ex.StackTrace);
                        return "";
                    }
                }
               
            }
            return fallbackProvider.GetEncryptSK(data, certFile);
        }




        public override string GetDecryptSK(string encrypted)
        {
            try
            {
                if (useXsApi)
                {
                    if (needsReinit)
                    {
                        if (CertInit(CAType(), "", "") != 1)
                        {
                            return "";
                        }
                    }
                    // The decrypt member receives the encrypted text and UserPin.
                    return (string)xsApi.GetType().InvokeMember(ResourceStrings.StringLookup.R8Cb3r2Forv(530640),
                            System.Reflection.BindingFlags.InvokeMethod, null, xsApi, new object[] { encrypted, UserPin });
                }
                return fallbackProvider.GetDecryptSK(encrypted);
            }
            catch (Exception ex)
            {
                ShowLog(ResourceStrings.StringLookup.R8Cb3r2Forv(4008218) + ex.Message + Environment.NewLine + ResourceStrings.StringLookup.R8Cb3r2Forv(4007594) + ex.StackTrace);
                return "";
            }
        }

        public override StringBuilder EpClientJS()
        {
            StringBuilder jsSb = new StringBuilder();


            // The first line embeds the CAType value between a prefix lookup and a suffix lookup.
            jsSb.AppendLine(ResourceStrings.StringLookup.R8Cb3r2Forv(4008248) + CAType().ToString() + ResourceStrings.StringLookup.R8Cb3r2Forv(81864));

            // Each of the next four lines wraps one static field in its own prefix lookup and a
            // suffix lookup that all four share.
            jsSb.AppendLine(ResourceStrings.StringLookup.R8Cb3r2Forv(4008306) + UserPin + ResourceStrings.StringLookup.R8Cb3r2Forv(3994648));

            jsSb.AppendLine(ResourceStrings.StringLookup.R8Cb3r2Forv(4008392) + UserPin2 + ResourceStrings.StringLookup.R8Cb3r2Forv(3994648));

            jsSb.AppendLine(ResourceStrings.StringLookup.R8Cb3r2Forv(4008466) + SignAppId + ResourceStrings.StringLookup.R8Cb3r2Forv(3994648));

            jsSb.AppendLine(ResourceStrings.StringLookup.R8Cb3r2Forv(4008528) + EncryptKey + ResourceStrings.StringLookup.R8Cb3r2Forv(3994648));







            // Thirteen fragments are fetched here, and each is later placed between its own prefix
            // lookup and suffix lookup.
            string part1 = ResourceStrings.StringLookup.R8Cb3r2Forv(4008586);

            string part2 = ResourceStrings.StringLookup.R8Cb3r2Forv(4008806);

            string part3 = ResourceStrings.StringLookup.R8Cb3r2Forv(4009116);

            string part4 = ResourceStrings.StringLookup.R8Cb3r2Forv(4009346);

            string part5 = ResourceStrings.StringLookup.R8Cb3r2Forv(4009576);
            string part6 = ResourceStrings.StringLookup.R8Cb3r2Forv(4009762);

            string part7 = ResourceStrings.StringLookup.R8Cb3r2Forv(4009976);

            string part8 = ResourceStrings.StringLookup.R8Cb3r2Forv(4010416);

            string part9 = ResourceStrings.StringLookup.R8Cb3r2Forv(4010668);

            string part10 = ResourceStrings.StringLookup.R8Cb3r2Forv(4010826);

            string part11 = ResourceStrings.StringLookup.R8Cb3r2Forv(4010940);
            string part12 = ResourceStrings.StringLookup.R8Cb3r2Forv(4011050);



            string part13 = ResourceStrings.StringLookup.R8Cb3r2Forv(4011188);





            // Output order is three fixed lines, parts 1 to 6, one fixed line, parts 7 to 13, then
            // six fixed closing lines. AppendLine ends each line with Environment.NewLine.
            jsSb.AppendLine(ResourceStrings.StringLookup.R8Cb3r2Forv(4011212));
            jsSb.AppendLine(ResourceStrings.StringLookup.R8Cb3r2Forv(4011246));
            jsSb.AppendLine(ResourceStrings.StringLookup.R8Cb3r2Forv(4012092));
            jsSb.AppendLine(ResourceStrings.StringLookup.R8Cb3r2Forv(4012426) + part1 + ResourceStrings.StringLookup.R8Cb3r2Forv(4012816));
            jsSb.AppendLine(ResourceStrings.StringLookup.R8Cb3r2Forv(4012924) + part2 + ResourceStrings.StringLookup.R8Cb3r2Forv(4013384));
            jsSb.AppendLine(ResourceStrings.StringLookup.R8Cb3r2Forv(4013484) + part3 + ResourceStrings.StringLookup.R8Cb3r2Forv(4013868));
            jsSb.AppendLine(ResourceStrings.StringLookup.R8Cb3r2Forv(4013968) + part4 + ResourceStrings.StringLookup.R8Cb3r2Forv(4014358));
            jsSb.AppendLine(ResourceStrings.StringLookup.R8Cb3r2Forv(4014460) + part5 + ResourceStrings.StringLookup.R8Cb3r2Forv(4014830));
            jsSb.AppendLine(ResourceStrings.StringLookup.R8Cb3r2Forv(4014938) + part6 + ResourceStrings.StringLookup.R8Cb3r2Forv(4015330));
            jsSb.AppendLine(ResourceStrings.StringLookup.R8Cb3r2Forv(2692024));
            jsSb.AppendLine(ResourceStrings.StringLookup.R8Cb3r2Forv(4015440) + part7 + ResourceStrings.StringLookup.R8Cb3r2Forv(4015820));
            jsSb.AppendLine(ResourceStrings.StringLookup.R8Cb3r2Forv(4015920) + part8 + ResourceStrings.StringLookup.R8Cb3r2Forv(4016378));
            jsSb.AppendLine(ResourceStrings.StringLookup.R8Cb3r2Forv(4016470) + part9 + ResourceStrings.StringLookup.R8Cb3r2Forv(4016956));
            jsSb.AppendLine(ResourceStrings.StringLookup.R8Cb3r2Forv(4017038) + part10 + ResourceStrings.StringLookup.R8Cb3r2Forv(4017370));
            jsSb.AppendLine(ResourceStrings.StringLookup.R8Cb3r2Forv(4017462) + part11 + ResourceStrings.StringLookup.R8Cb3r2Forv(4017824));
            jsSb.AppendLine(ResourceStrings.StringLookup.R8Cb3r2Forv(4017944) + part12 + ResourceStrings.StringLookup.R8Cb3r2Forv(4018250));
            jsSb.AppendLine(ResourceStrings.StringLookup.R8Cb3r2Forv(4018354) + part13 + ResourceStrings.StringLookup.R8Cb3r2Forv(4018786));
            jsSb.AppendLine(ResourceStrings.StringLookup.R8Cb3r2Forv(991634));
            jsSb.AppendLine(ResourceStrings.StringLookup.R8Cb3r2Forv(991782));
            jsSb.AppendLine(ResourceStrings.StringLookup.R8Cb3r2Forv(991972));

            jsSb.AppendLine(ResourceStrings.StringLookup.R8Cb3r2Forv(3056652));
            jsSb.AppendLine(ResourceStrings.StringLookup.R8Cb3r2Forv(3056822));
            jsSb.AppendLine(ResourceStrings.StringLookup.R8Cb3r2Forv(992356));
            // A new builder is returned on each call, so callers can append to it freely.
            return jsSb;
        }


        public override StringBuilder EpClientObj()
        {
            StringBuilder htmlSb = new StringBuilder();

            // Both lines are fixed lookups; no instance state is read.
            htmlSb.AppendLine(ResourceStrings.StringLookup.R8Cb3r2Forv(4018902));
            htmlSb.AppendLine(ResourceStrings.StringLookup.R8Cb3r2Forv(992548));

            return htmlSb;
        }

        public override string EpClientAxdName()
        {
            // Returns an empty name whatever the state.
            return "";
        }


        public override string ZhengShuType()
        {
            // Returns a fixed lookup string.
            return ResourceStrings.StringLookup.R8Cb3r2Forv(69864);
        }


        public override StringBuilder EpClientJS4JS()
        {
            // Returns a new, empty builder.
            return new StringBuilder();
        }

        public override int CheckUserPin(string pin)
        {
            if (useXsApi)
            {
                // Uses its own COM object, so this method does not depend on xsApi, CAInit or
                // needsReinit; useXsApi still decides which path runs.
                object td = null;
                try
                {
                    Type xsApiType = NorvoBex.ComFunction.GetTypeFromCLSID(new Guid(ResourceStrings.StringLookup.R8Cb3r2Forv(4007486)));

                    td = Activator.CreateInstance(xsApiType);

                    // The open call's result is ignored, so only the check member's bool, or an
                    // exception, decides the result.
                    td.GetType().InvokeMember(ResourceStrings.StringLookup.R8Cb3r2Forv(332144),
                            System.Reflection.BindingFlags.InvokeMethod, null, td, new object[] { "", "", "", UserPin });

                    if ((bool)td.GetType().InvokeMember(ResourceStrings.StringLookup.R8Cb3r2Forv(4019126),
                            System.Reflection.BindingFlags.InvokeMethod, null, td, new object[] { pin }))
                    {
                        return 1;
                    }
                    return 0;
                }
                catch (Exception ex)
                {
                    // Any exception yields 0, the same result as a pin the check rejects.
                    ShowLog(ResourceStrings.StringLookup.R8Cb3r2Forv(4019152) + ex.Message + Environment.NewLine + ResourceStrings.StringLookup.R8Cb3r2Forv(4007594) + ex.StackTrace);
                    return 0;
                }
                finally
                {
                    td = null;
                }
            }
            return fallbackProvider.CheckUserPin(pin);
        }

        public override int GetCerType()
        {
            return 1;
        }

        public override string GetDeviceNum()
        {
            if (useXsApi)
            {
                // Like CheckUserPin, this creates a separate COM object on each call. It opens
                // that object with UserPin, ignores the open result, then queries it through the
                // shared query member.
                object ax = null;
                try
                {
                    Type xsApiType = NorvoBex.ComFunction.GetTypeFromCLSID(new Guid(ResourceStrings.StringLookup.R8Cb3r2Forv(4007486)));

                    ax = Activator.CreateInstance(xsApiType);

                    ax.GetType().InvokeMember(ResourceStrings.StringLookup.R8Cb3r2Forv(332144),
                            System.Reflection.BindingFlags.InvokeMethod, null, ax, new object[] { "", "", "", UserPin });

                    return (string)ax.GetType().InvokeMember(ResourceStrings.StringLookup.R8Cb3r2Forv(212070),
                            System.Reflection.BindingFlags.InvokeMethod, null, ax, new object[] { ResourceStrings.StringLookup.R8Cb3r2Forv(4019186) });
                }
                catch (Exception ex)
                {
                    // Errors are logged, and the caller gets an empty string rather than the
                    // backend's value.
                    ShowLog(ResourceStrings.StringLookup.R8Cb3r2Forv(4019200) + ex.Message + Environment.NewLine + ResourceStrings.StringLookup.R8Cb3r2Forv(4007594) + ex.StackTrace);
                    return "";
                }
                finally
                {
                    ax = null;
                }
            }
            return fallbackProvider.GetDeviceNum();
        }

        public override bool NeedRootCheck()
        {
            // Constant false whatever the state.
            return false;
        }

        public override Dictionary<string, string> T_SignInfo()
        {
            // A new three-entry dictionary is built on each call. If two key lookups returned
            // equal strings, the collection initializer's Add would throw ArgumentException.
            return new Dictionary<string, string>{
            {ResourceStrings.StringLookup.R8Cb3r2Forv(240696),ResourceStrings.StringLookup.R8Cb3r2Forv(240708)},
            {ResourceStrings.StringLookup.R8Cb3r2Forv(240720),ResourceStrings.StringLookup.R8Cb3r2Forv(3960216)},
            {ResourceStrings.StringLookup.R8Cb3r2Forv(243544),ResourceStrings.StringLookup.R8Cb3r2Forv(3963900)},

            };
        }


    }
}
