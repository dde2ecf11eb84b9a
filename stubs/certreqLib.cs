// Stand-in for the certreqLib certificate-enrolment library: the stand-in key's certificates, and the seal
// (SIMP) items of its signing certificate: the seal picture (the key's first seal image), the medium's serial
// number (the device number) and the applying organisation's name (the certificate's unit); items the key does
// not hold are "".
using StandIns;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

namespace certreqLib
{
    public interface ICertificateX
    {
    }

    public interface CertificateCollectionX
    {
        int CF_KeyUsage { get; set; }
        int CryptoInterface { get; set; }
        string SKFCSPNamesForFindCertificate { get; set; }
        int Load();
        ICertificateX GetAt(int index);
    }

    public class CertificateCollectionXClass : CertificateCollectionX
    {
        private X509Certificate2 cert;

        public int CF_KeyUsage { get; set; }
        public int CryptoInterface { get; set; }
        public string SKFCSPNamesForFindCertificate { get; set; }

        public int Load()
        {
            cert = SoftKey.Cert(CF_KeyUsage != 16);
            return cert == null ? 0 : 1;
        }

        public ICertificateX GetAt(int index)
        {
            return new CertificateXClass(cert);
        }
    }

    public class CertificateXClass : ICertificateX
    {
        private readonly X509Certificate2 cert;

        public CertificateXClass(X509Certificate2 cert)
        {
            this.cert = cert;
        }

        public string GetSIMPPicture() { return SealImages.All().Select(s => s.Item2).FirstOrDefault() ?? ""; }
        public string GetSIMPCardType() { return ""; }
        public string GetSIMPCardSN() { return SoftKey.DeviceNumber; }
        public string GetSIMPSignType() { return ""; }
        public string GetSIMPSignOrganCode() { return ""; }
        public string GetSIMPSignOrganName() { return SoftKey.Info(cert, "unit"); }
    }
}
