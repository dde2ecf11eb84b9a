// Stand-in for the EpCertToolLib COM certificate toolkit: a collection of the stand-in key's certificates,
// filtered by key usage (32 signing, 16 encryption) and issuer, and certificate objects that sign and verify
// (RSA PKCS#1, SHA-1, over the UTF-8 text) and encrypt and decrypt through the stand-in key.
using StandIns;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace EpCertToolLib
{
    public interface CertificateX
    {
        int Quiet { get; set; }
        string SerialNumber { get; }
        string FriendlyName { get; }
        string NotAfterSystemTime { get; }
        string Issuer { get; }
        string Content { get; }
        string PKCS1String(string src);
        object PKCS1Verify(string sig, string src);
        string PublicEncrypt(string src);
        string PrivateDecrypt(string src);
    }

    public interface ICertificateCollectionX
    {
        int Quiet { get; set; }
        int CryptoInterface { get; set; }
        int DEBUG { get; set; }
        string ProviderModuleName { get; set; }
        int CF_KeyUsage { get; set; }
        string CF_Issuer_Contains { get; set; }
        int Load();
        CertificateX GetAt(int index);
        CertificateX SelectCertificateDialog();
        CertificateX CreateCertificateBase64(string cert);
    }

    public interface CertificateCollectionX : ICertificateCollectionX
    {
    }

    public class CertificateCollectionXClass : CertificateCollectionX
    {
        private readonly List<CertificateX> loaded = new List<CertificateX>();

        public int Quiet { get; set; }
        public int CryptoInterface { get; set; }
        public int DEBUG { get; set; }
        public string ProviderModuleName { get; set; }
        public int CF_KeyUsage { get; set; }
        public string CF_Issuer_Contains { get; set; }

        public int Load()
        {
            loaded.Clear();
            X509Certificate2 cert = SoftKey.Cert(CF_KeyUsage != 16, CF_Issuer_Contains);
            if (cert != null)
            {
                loaded.Add(new CertificateXClass(cert));
            }
            return loaded.Count;
        }

        public CertificateX GetAt(int index)
        {
            return loaded[index];
        }

        public CertificateX SelectCertificateDialog()
        {
            return loaded.Count > 0 ? loaded[0] : null;
        }

        public CertificateX CreateCertificateBase64(string cert)
        {
            return new CertificateXClass(SoftKey.FromBase64(cert));
        }
    }

    public class CertificateXClass : CertificateX
    {
        private readonly X509Certificate2 cert;

        public CertificateXClass(X509Certificate2 cert)
        {
            this.cert = cert;
        }

        public int Quiet { get; set; }
        public string SerialNumber { get { return cert.SerialNumber; } }
        public string FriendlyName { get { return cert.GetNameInfo(X509NameType.SimpleName, false); } }
        public string NotAfterSystemTime { get { return cert.NotAfter.ToString("yyyy-MM-dd HH:mm:ss"); } }
        public string Issuer { get { return cert.Issuer; } }
        public string Content { get { return SoftKey.Base64(cert); } }

        public string PKCS1String(string src)
        {
            return SoftKey.Sign(cert, Encoding.UTF8.GetBytes(src));
        }

        public object PKCS1Verify(string sig, string src)
        {
            return SoftKey.Verify(cert, Encoding.UTF8.GetBytes(src), sig);
        }

        public string PublicEncrypt(string src)
        {
            return SoftKey.Encrypt(cert, Encoding.UTF8.GetBytes(src));
        }

        public string PrivateDecrypt(string src)
        {
            return Encoding.UTF8.GetString(SoftKey.Decrypt(cert, src));
        }
    }
}
