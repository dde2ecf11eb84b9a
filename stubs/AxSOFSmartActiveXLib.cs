// Stand-in for the SOF smart-card ActiveX control (WinForms wrapper, GM/T 0006 interface): the stand-in key as
// the one container "key;<device number>", its certificates, login with the key's PIN, signing and verifying
// over the Base64-decoded input.
using StandIns;
using System;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;

namespace AxSOFSmartActiveXLib
{
    public class AxSOFSmartActiveX : Control, System.ComponentModel.ISupportInitialize
    {
        private bool loggedIn;

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        public string SOF_GetUserList()
        {
            return SoftKey.Present ? "key;" + SoftKey.DeviceNumber + ";" : "没有USBKey";
        }

        public string SOF_ExportUserCert(string container)
        {
            X509Certificate2 cert = SoftKey.Cert(true);
            return cert == null ? "" : SoftKey.Base64(cert);
        }

        public string SOF_ExportExChangeUserCert(string container)
        {
            X509Certificate2 cert = SoftKey.Cert(false);
            return cert == null ? "" : SoftKey.Base64(cert);
        }

        // 2 serial number, 5 issuer, 49 subject CN, 54 end of validity
        public string SOF_GetCertInfo(string cert, int type)
        {
            string field = type == 2 ? "sn" : type == 5 ? "issuer" : type == 49 ? "cn" : type == 54 ? "notafter" : "";
            return SoftKey.Info(SoftKey.FromBase64(cert), field);
        }

        public string SOF_GetCertInfoByOid(string cert, string oid)
        {
            X509Extension ext = SoftKey.FromBase64(cert).Extensions[oid];
            return ext == null ? "" : oid == "2.5.29.14" ? ((X509SubjectKeyIdentifierExtension)ext).SubjectKeyIdentifier : ext.Format(false);
        }

        /// <summary>
        /// The method argument is ignored and 0 is always returned, so the choice has no effect on
        /// signing here; under GM/T 0006 this call selects the algorithm of later signatures.
        /// </summary>
        public int SOF_SetSignMethod(int method)
        {
            return 0;
        }

        public bool SOF_Login(string container, string pin)
        {
            loggedIn = SoftKey.Present && pin == SoftKey.Pin;
            return loggedIn;
        }

        /// <summary>
        /// The container name is ignored, as in the other calls of this stub, which has one key;
        /// under GM/T 0006 the named container picks the certificate.
        /// </summary>
        public string SOF_SignData(string container, string base64Data)
        {
            X509Certificate2 cert = SoftKey.Cert(true);
            return loggedIn && cert != null ? SoftKey.Sign(cert, Convert.FromBase64String(base64Data)) : "";
        }

        public int SOF_VerifySignedData(string cert, string base64Data, string signature)
        {
            return SoftKey.Verify(SoftKey.FromBase64(cert), Convert.FromBase64String(base64Data), signature) ? 1 : 0;
        }

        public string SOF_GetUkeySn(string container)
        {
            return SoftKey.Present ? SoftKey.DeviceNumber : "";
        }
    }
}
