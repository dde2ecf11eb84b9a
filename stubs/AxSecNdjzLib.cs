// Stand-in for the AxSecNdjz USB-key ActiveX control (WinForms wrapper): the stand-in key's certificates,
// signing, verifying and long-data encryption.
using StandIns;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows.Forms;

namespace AxSecNdjzLib
{
    public class AxSecNdjz : Control, System.ComponentModel.ISupportInitialize
    {
        private string signature = "";

        public AxHost.State OcxState { get; set; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        /// <summary>
        /// "" opens the key without logging in; otherwise true when the PIN is the key's.
        /// </summary>
        public bool OpenUSBKeyWithPassword(string pin)
        {
            return SoftKey.Present && (pin == "" || pin == SoftKey.Pin);
        }

        public bool ReadCertFromKey()
        {
            return SoftKey.Cert(true) != null;
        }

        public string GetCertData()
        {
            X509Certificate2 cert = SoftKey.Cert(true);
            return cert == null ? "" : SoftKey.Base64(cert);
        }

        public bool ReadEncryptCertFromUsbKey()
        {
            return SoftKey.Cert(false) != null;
        }

        public string GetEncryptCertData()
        {
            X509Certificate2 cert = SoftKey.Cert(false);
            return cert == null ? "" : SoftKey.Base64(cert);
        }

        // 2 serial number, 18 end of validity, 23 unit, 32 subject DN, 37 subject key identifier
        public string SOF_GetCertInfo(string cert, int type)
        {
            string field = type == 2 ? "sn" : type == 18 ? "notafter" : type == 23 ? "unit" : type == 32 ? "dn" : type == 37 ? "skid" : "";
            return SoftKey.Info(SoftKey.FromBase64(cert), field);
        }

        public bool SignDataWithKey(string data)
        {
            X509Certificate2 cert = SoftKey.Cert(true);
            signature = cert == null ? "" : SoftKey.Sign(cert, Encoding.UTF8.GetBytes(data));
            return cert != null;
        }

        public string GetSignData()
        {
            return signature;
        }

        public bool SOF_VerifySignedData(string cert, string data, int dataLen, string sig)
        {
            return SoftKey.Verify(SoftKey.FromBase64(cert), Encoding.UTF8.GetBytes(data.Substring(0, dataLen)), sig);
        }

        public string SOF_PubKeyEncryptLongData(string cert, string data)
        {
            return SoftKey.Encrypt(SoftKey.FromBase64(cert), Encoding.UTF8.GetBytes(data));
        }

        public string SOF_PriKeyDecryptLongData(string container, string cipher)
        {
            return Encoding.UTF8.GetString(SoftKey.Decrypt(SoftKey.Cert(false), cipher));
        }

        public string SOF_GetDeviceInfoOnUsbKey()
        {
            return SoftKey.Present ? SoftKey.DeviceNumber : "";
        }
    }
}
