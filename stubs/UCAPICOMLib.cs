// Stand-in for the UCAPICOM certificate toolkit: the stand-in key's signing certificates of the chosen
// algorithm (SGD_RSA; this key holds no SGD_SM2 ones), PKCS#7 signing that needs the key's PIN, and PKCS#7
// verifying (0 = valid), the key's seals; and the CA driver's certificate manager that backend 95 creates.
using StandIns;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace UCAPICOMLib
{
    public class CertificateCollectionXClass
    {
        private readonly List<CertificateXClass> loaded = new List<CertificateXClass>();

        public string CF_CertAlg { get; set; }
        public int CF_KeyUsage { get; set; }
        public int CryptoInterface { get; set; }
        public int LastError { get; private set; }
        public string ErrorString { get; private set; }

        public int Size
        {
            get { return loaded.Count; }
        }

        public int Load()
        {
            loaded.Clear();
            X509Certificate2 cert = SoftKey.Cert(CF_KeyUsage != 0x10);
            if (cert != null && CF_CertAlg == "SGD_RSA")
            {
                loaded.Add(new CertificateXClass(cert));
            }
            return 0;
        }

        public object GetAt(int index)
        {
            return index < loaded.Count ? loaded[index] : null;
        }

        private SealClass[] seals = new SealClass[0];

        /// <summary>
        /// Loads the key's seals (the path is the seal store, unused here); 0 on success.
        /// </summary>
        public int LoadSeal(string path)
        {
            seals = SealImages.All().Select(s => new SealClass(s.Item2)).ToArray();
            return 0;
        }

        public int SealSize
        {
            get { return seals.Length; }
        }

        public object GetAtSeal(int index)
        {
            return seals[index];
        }
    }

    public class CertificateXClass
    {
        private readonly X509Certificate2 cert;

        public CertificateXClass()
        {
        }

        public CertificateXClass(X509Certificate2 cert)
        {
            this.cert = cert;
        }

        public string UserPIN { get; set; }

        public void setUserPIN(string pin)
        {
            UserPIN = pin;
        }

        public string Content
        {
            get { return SoftKey.Base64(cert); }
        }

        public string getSerialNumber()
        {
            return cert.SerialNumber;
        }

        public string getFriendlyName()
        {
            return cert.GetNameInfo(X509NameType.SimpleName, false);
        }

        /// <summary>
        /// PKCS#7 signed data over the UTF-8 text (flag 1: the text attached), or "" when the PIN is wrong.
        /// </summary>
        public string PKCS7String(string data, int flag)
        {
            if (UserPIN != SoftKey.Pin)
            {
                return "";
            }
            SignedCms cms = new SignedCms(new ContentInfo(Encoding.UTF8.GetBytes(data)), flag != 1);
            cms.ComputeSignature(new CmsSigner(cert));
            return Convert.ToBase64String(cms.Encode());
        }

        public int PKCS7Verify(string data, string p7)
        {
            try
            {
                SignedCms cms = new SignedCms();
                cms.Decode(Convert.FromBase64String(p7));
                if (Encoding.UTF8.GetString(cms.ContentInfo.Content) != data)
                {
                    return 2;
                }
                cms.CheckSignature(true);
                return 0;
            }
            catch (Exception)
            {
                return 1;
            }
        }
    }

    public class SealClass
    {
        private readonly string image;

        public SealClass(string image)
        {
            this.image = image;
        }

        public string getImageBase64()
        {
            return image;
        }
    }
}

namespace StandIns
{
    /// <summary>
    /// The CA driver's certificate manager (COM class {898B3B39-BD24-4DE8-9D2C-C5CFE3B02E11}) that backend 95
    /// creates at start-up; nothing calls it.
    /// </summary>
    [System.Runtime.InteropServices.Guid("898B3B39-BD24-4DE8-9D2C-C5CFE3B02E11")]
    public class CertManager
    {
    }
}
