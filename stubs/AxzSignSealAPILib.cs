// Stand-in for the zSignSealAPI seal-key ActiveX control (WinForms wrapper): the stand-in key under its device
// number as key id, its certificates and their facts, PIN check, signing (0 = valid on verify) and encryption.
using StandIns;
using System;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows.Forms;

namespace AxzSignSealAPILib
{
    public class AxzSignSealAPI : Control, System.ComponentModel.ISupportInitialize
    {
        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        // A disposed control answers no more calls.
        private void Alive()
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException(Name);
            }
        }

        public string GetUKeyList()
        {
            Alive();
            return SoftKey.Present ? SoftKey.DeviceNumber : "";
        }

        /// <summary>
        /// The key's seals as "name,imageBase64" entries joined by "|".
        /// </summary>
        public string ReadSealInfo(string keyId)
        {
            Alive();
            return keyId == SoftKey.DeviceNumber ? string.Join("|", SealImages.All().Select(s => s.Item1 + "," + s.Item2)) : "";
        }

        public string GetSignCert(string keyId)
        {
            Alive();
            X509Certificate2 cert = SoftKey.Cert(true);
            return cert == null ? "" : SoftKey.Base64(cert);
        }

        public string GetEncryptCert(string keyId)
        {
            Alive();
            X509Certificate2 cert = SoftKey.Cert(false);
            return cert == null ? "" : SoftKey.Base64(cert);
        }

        public string GetCertSN(string cert)
        {
            Alive();
            return SoftKey.Info(SoftKey.FromBase64(cert), "sn");
        }

        public string GetCertSubjectUnit(string cert)
        {
            Alive();
            return SoftKey.Info(SoftKey.FromBase64(cert), "unit");
        }

        public string getCertNotAfterDate(string cert)
        {
            Alive();
            return SoftKey.Info(SoftKey.FromBase64(cert), "notafter");
        }

        public string GetCertIssuerDN(string cert)
        {
            Alive();
            return SoftKey.Info(SoftKey.FromBase64(cert), "issuer");
        }

        public bool VerifyPIN(string keyId, string pin)
        {
            Alive();
            return SoftKey.Present && keyId == SoftKey.DeviceNumber && pin == SoftKey.Pin;
        }

        public string SignData(string keyId, string data, int alg)
        {
            Alive();
            return SoftKey.Sign(SoftKey.Cert(true), Encoding.UTF8.GetBytes(data));
        }

        public int VerifySignData(string cert, string data, string signature, int alg)
        {
            Alive();
            return SoftKey.Verify(SoftKey.FromBase64(cert), Encoding.UTF8.GetBytes(data), signature) ? 0 : 1;
        }

        public string EncryptData(string base64Plain, string cert)
        {
            Alive();
            return SoftKey.Encrypt(SoftKey.FromBase64(cert), Convert.FromBase64String(base64Plain));
        }

        public string DecryptData(string cipher, string pin)
        {
            Alive();
            return pin == SoftKey.Pin ? Convert.ToBase64String(SoftKey.Decrypt(SoftKey.Cert(false), cipher)) : "";
        }
    }
}
