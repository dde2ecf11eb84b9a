/*
 * Verifies signed data by loading an external assembly at runtime and calling two of its methods
 * through reflection. LoadSvsType finds that assembly under the web application's mapped path, or
 * under the Windows Forms startup path when no web request is active, and returns a type from it.
 * DataVerifyOnServer creates an instance of that type and calls a first method with a host and
 * port taken from application settings. It then calls a second method with the signed data and
 * maps the outcome to one of a few looked-up result strings. The remaining overrides return fixed
 * values or client-side text built from looked-up strings, and the constructor runs
 * Bootstrap.Startup.Initialize on every instance creation.
 */
using System;
using System.Configuration;
using System.Reflection;
using System.Text;
using System.Web;
using NorvoBex;

namespace CertificateVerification
{
    internal class CertificateVerifier : CaVendor117.CaVendor117Backend
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override int CAType()
        {
            return 203;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private Type LoadSvsType()
        {
            // HttpContext.Current is null outside a request, including on background threads of a
            // web application, so those callers fall back to Application.StartupPath.
            string s = "";
            if (HttpContext.Current != null)
            {
                s = HttpContext.Current.Server.MapPath(ResourceStrings.StringLookup.GetString(312864));
            }
            else
            {
                //Windows/Console应用
                s = System.Windows.Forms.Application.StartupPath;
            }
            Assembly SvsAss;
            try
            {
                // The looked-up file name is appended to the base path with no separator added
                // here, so any separator must come from the looked-up value itself.
                SvsAss = Assembly.LoadFile(s + ResourceStrings.StringLookup.GetString(362150));
            }
            catch
            {
                // Any load failure is replaced by a WelveLioException with code 0, discarding
                // the original exception.
                throw new WelveLioException(0, ResourceStrings.StringLookup.GetString(362212), null);
            }
            // Assembly.GetType returns null rather than throwing when the name is not found, hence
            // the explicit check that raises the same kind of exception as a failed load.
            Type SvsType = SvsAss.GetType(ResourceStrings.StringLookup.GetString(362328));
            if (SvsType == null)
            {
                throw new WelveLioException(0, ResourceStrings.StringLookup.GetString(313064), null);
            }
            return SvsType;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override string DataVerifyOnServer(string P7Base64, string SignedData, string strRootCert)
        {
            try
            {
                Type SvsType = LoadSvsType();
                // A fresh instance is created on every call, so no state in the loaded type is
                // shared between verifications; the type needs a public parameterless constructor.
                Object SvsObject = Activator.CreateInstance(SvsType);
                MethodInfo SvsMethodInfo = null;

                SvsMethodInfo = SvsType.GetMethod(ResourceStrings.StringLookup.GetString(362396));
                if (SvsMethodInfo == null)
                {
                    throw new WelveLioException(0, ResourceStrings.StringLookup.GetString(313064), null);
                }
                string svsHost = "";
                int svsPort = 0;
                // When the setting equals this looked-up value, the method returns the same string
                // as a successful verification without invoking either method. The assembly must
                // still load, because LoadSvsType and CreateInstance have already run.
                string CSValidationServerAddress = ConfigurationManager.AppSettings[ResourceStrings.StringLookup.GetString(1210)];
                if (ResourceStrings.StringLookup.GetString(725872).Equals(CSValidationServerAddress))
                {
                    return ResourceStrings.StringLookup.GetString(69870);
                }
                // The setting must have the form host:port; for example "host:8000" gives svsHost
                // "host" and svsPort 8000. A value with no colon or a non-numeric port throws, and
                // the catch below turns that into the failure string. A missing setting leaves the
                // host empty and the port at 0.
                if (ConfigurationManager.AppSettings[ResourceStrings.StringLookup.GetString(1210)] != null)
                {
                    CSValidationServerAddress = ConfigurationManager.AppSettings[ResourceStrings.StringLookup.GetString(1210)];
                    string[] radArray = CSValidationServerAddress.Split(':');
                    svsHost = radArray[0];
                    svsPort = Convert.ToInt32(radArray[1]);
                }
                // Reflection passes these as boxed values, so their types must match the target
                // method's parameters or Invoke throws.
                object[] connectArgs = new object[] { svsHost, svsPort, ResourceStrings.StringLookup.GetString(362434), 80 };
                Object connectResult = SvsMethodInfo.Invoke(SvsObject, connectArgs);
                // Any nonzero return counts as failure; a null return converts to 0 and is treated
                // as success.
                if (Convert.ToInt32(connectResult) != 0)
                {
                    WriteLog(CABase.LogLevel.Debug, ResourceStrings.StringLookup.GetString(2610378) + connectResult.ToString());
                    return ResourceStrings.StringLookup.GetString(11324);
                }

                SvsMethodInfo = SvsType.GetMethod(ResourceStrings.StringLookup.GetString(80186));
                if (SvsMethodInfo == null)
                {
                    throw new WelveLioException(0, ResourceStrings.StringLookup.GetString(313064), null);
                }

                // The third argument is the character count of the Base64 text, so a null P7Base64
                // throws here and ends in the failure string.
                object[] verifyArgs = new object[] { SignedData, P7Base64, P7Base64.Length, strRootCert };
                Object verifyResult = SvsMethodInfo.Invoke(SvsObject, verifyArgs);
                if (Convert.ToInt32(verifyResult) != 0)
                {
                    WriteLog(CABase.LogLevel.Debug, ResourceStrings.StringLookup.GetString(2610416) + verifyResult.ToString());
                    return ResourceStrings.StringLookup.GetString(11324);
                }
                // Reached only when both invoked methods returned 0.
                return ResourceStrings.StringLookup.GetString(69870);
            }
            catch (Exception ex)
            {
                // Every exception, including those thrown by LoadSvsType, is logged and turned
                // into the failure string, so callers never see an exception from this method.
                // Exceptions raised inside an invoked method arrive wrapped in
                // TargetInvocationException, so ex.Message is the wrapper's message.
                WriteLog(CABase.LogLevel.Error, ResourceStrings.StringLookup.GetString(2610438) + ex.Message + Environment.NewLine + ResourceStrings.StringLookup.GetString(2610470) + ex.StackTrace);
                return ResourceStrings.StringLookup.GetString(11324);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override StringBuilder EpClientJS()
        {
            // Appends twenty looked-up lines, each followed by a newline, in the order written.
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(ResourceStrings.StringLookup.GetString(1372610));
            sb.AppendLine(ResourceStrings.StringLookup.GetString(316728));
            sb.AppendLine(ResourceStrings.StringLookup.GetString(1383984));
            sb.AppendLine(ResourceStrings.StringLookup.GetString(1385180));
            sb.AppendLine(ResourceStrings.StringLookup.GetString(1375054));
            sb.AppendLine(ResourceStrings.StringLookup.GetString(1386366));
            sb.AppendLine(ResourceStrings.StringLookup.GetString(2610502));
            sb.AppendLine(ResourceStrings.StringLookup.GetString(1387826));
            sb.AppendLine(ResourceStrings.StringLookup.GetString(1388226));
            sb.AppendLine(ResourceStrings.StringLookup.GetString(2611178));
            sb.AppendLine(ResourceStrings.StringLookup.GetString(1389802));
            sb.AppendLine(ResourceStrings.StringLookup.GetString(1390242));
            sb.AppendLine(ResourceStrings.StringLookup.GetString(2611606));
            sb.AppendLine(ResourceStrings.StringLookup.GetString(1391006));
            sb.AppendLine(ResourceStrings.StringLookup.GetString(1379988));
            sb.AppendLine(ResourceStrings.StringLookup.GetString(1380316));
            sb.AppendLine(ResourceStrings.StringLookup.GetString(2611978));
            sb.AppendLine(ResourceStrings.StringLookup.GetString(1381722));
            sb.AppendLine(ResourceStrings.StringLookup.GetString(1393048));
            sb.AppendLine(ResourceStrings.StringLookup.GetString(1382998));
            return sb;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override StringBuilder EpClientObj()
        {
            // The output holds only these two looked-up lines.
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(ResourceStrings.StringLookup.GetString(1070786));
            sb.AppendLine(ResourceStrings.StringLookup.GetString(2613050));
            return sb;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override StringBuilder EpClientJS4JS()
        {
            // Returns an empty builder rather than null, so callers can append or read it without
            // a null check.
            StringBuilder sb = new StringBuilder();
            return sb;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override string EpClientAxdName()
        {
            // An empty name, not null.
            return "";
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool NeedRootCheck()
        {
            // Root certificate checking is not requested for this backend.
            return false;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override string ZhengShuType()
        {
            return ResourceStrings.StringLookup.GetString(69864);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public CertificateVerifier()
        {
            // Runs on every construction, before any override can be called on the instance.
            Bootstrap.Startup.Initialize();
        }
    }
}
