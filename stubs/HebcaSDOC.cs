// Stand-in for the HebcaSDOC.SDOCOpen.1 COM object (ProgID), reached by late binding with the member names its
// callers pass: certificate info of the stand-in key, PIN check and signature check that throw when they fail
// (their return values are ignored), signing, and digital envelopes (DWP) to a certificate and back.
using StandIns;
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace HebcaSDOC
{
    [ProgId("HebcaSDOC.SDOCOpen.1")]
    public class SDOCOpen
    {
        public string set_CAVersion { get; set; }

        public SDOCCert GetCertificate()
        {
            return new SDOCCert();
        }

        public SDOCCertInfo GetCertInfoByOID(int index)
        {
            return new SDOCCertInfo(SoftKey.Cert(true));
        }

        public SDOCVerifyCert CreateCertificate(string cert)
        {
            return new SDOCVerifyCert(SoftKey.FromBase64(cert));
        }

        public SDOCDwp CreateDWP()
        {
            return new SDOCDwp();
        }
    }

    /// <summary>
    /// The key's certificate pair: signs with the signing certificate; EncodeCert is the encryption certificate.
    /// </summary>
    public class SDOCCert
    {
        public bool get_IsConnected
        {
            get { return SoftKey.Present; }
        }

        public void Reset()
        {
        }

        public string SignByCert(string data, int mode)
        {
            return SoftKey.Sign(SoftKey.Cert(true), Encoding.UTF8.GetBytes(data));
        }

        public string GetCertInfo(string field)
        {
            return SoftKey.Info(SoftKey.Cert(true), field);
        }

        public string EncodeCert
        {
            get { return SoftKey.Base64(SoftKey.Cert(false)); }
        }
    }

    public class SDOCCertInfo
    {
        private readonly X509Certificate2 cert;

        public SDOCCertInfo(X509Certificate2 cert)
        {
            this.cert = cert;
        }

        public string SequenceNumber
        {
            get { return cert.SerialNumber; }
        }

        public string GetCertInfo(int field)
        {
            return SoftKey.Info(cert, "unit");
        }

        public string get_ValidTime
        {
            get { return SoftKey.Info(cert, "notafter"); }
        }

        public string SubjectDN
        {
            get { return cert.Subject; }
        }

        public string EncodeCert
        {
            get { return SoftKey.Base64(cert); }
        }

        public void VerifyPIN(string pin)
        {
            if (pin != SoftKey.Pin)
            {
                throw new COMException("PIN incorrect", unchecked((int)0x80100022));
            }
        }
    }

    public class SDOCVerifyCert
    {
        private readonly X509Certificate2 cert;

        public SDOCVerifyCert(X509Certificate2 cert)
        {
            this.cert = cert;
        }

        public void InitVerify(string source, string signature, int mode)
        {
            if (!SoftKey.Verify(cert, Encoding.UTF8.GetBytes(source), signature))
            {
                throw new CryptographicException("signature does not verify");
            }
        }
    }

    public class SDOCDwp
    {
        private X509Certificate2 recipient;

        public void LoadFromMemory(string cert)
        {
            recipient = SoftKey.FromBase64(cert);
        }

        public string Encrypt(string data, int mode)
        {
            return SoftKey.Encrypt(recipient, Encoding.UTF8.GetBytes(data));
        }

        public string Decrypt(string envelope)
        {
            return Encoding.UTF8.GetString(SoftKey.Decrypt(SoftKey.Cert(false), envelope));
        }
    }
}
