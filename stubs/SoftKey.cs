// Stand-in for a USB key device, shared by the key stand-ins: the signing and encryption certificates (with
// private keys) of the stand-in certificate folder, the PIN of the setting StubKeyPin, the device number of
// the setting StubDeviceNumber and the driver version of the setting StubDriverVersion. RSA PKCS#1 v1.5 signing
// with the named digest, RSA encryption.
using System;
using System.Configuration;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace StandIns
{
    public static class SoftKey
    {
        public static string Pin
        {
            get { return ConfigurationManager.AppSettings["StubKeyPin"] ?? ""; }
        }

        public static string DeviceNumber
        {
            get { return ConfigurationManager.AppSettings["StubDeviceNumber"] ?? ""; }
        }

        public static string DriverVersion
        {
            get { return Present ? ConfigurationManager.AppSettings["StubDriverVersion"] ?? "" : ""; }
        }

        /// <summary>
        /// The key's certificate whose key usage allows signing (sign = true) or key encipherment; null when no key
        /// holds one.
        /// </summary>
        public static X509Certificate2 Cert(bool sign, string issuerContains = "")
        {
            X509KeyUsageFlags wanted = sign ? X509KeyUsageFlags.DigitalSignature | X509KeyUsageFlags.NonRepudiation : X509KeyUsageFlags.KeyEncipherment | X509KeyUsageFlags.DataEncipherment;
            return CertFolder.Certificates().FirstOrDefault(c => c.HasPrivateKey && (Usage(c) & wanted) != 0 && c.Issuer.Contains(issuerContains ?? ""));
        }

        public static bool Present
        {
            get { return CertFolder.Certificates().Any(c => c.HasPrivateKey); }
        }

        private static X509KeyUsageFlags Usage(X509Certificate2 c)
        {
            X509KeyUsageExtension ext = c.Extensions.OfType<X509KeyUsageExtension>().FirstOrDefault();
            return ext == null ? X509KeyUsageFlags.None : ext.KeyUsages;
        }

        /// <summary>
        /// One fact of a certificate: "sn" serial number, "issuer" and "dn" the issuer's and subject's names,
        /// "cn" the subject's common name, "unit" its OU (else O), "notafter" the end of validity, "skid" the
        /// subject key identifier.
        /// </summary>
        public static string Info(X509Certificate2 cert, string field)
        {
            switch (field)
            {
                case "sn": return cert.SerialNumber;
                case "issuer": return cert.Issuer;
                case "dn": return cert.Subject;
                case "cn": return cert.GetNameInfo(X509NameType.SimpleName, false);
                case "unit": return Rdn(cert, "OU") ?? Rdn(cert, "O") ?? "";
                case "notafter": return cert.NotAfter.ToString("yyyy-MM-dd HH:mm:ss");
                case "skid":
                    X509SubjectKeyIdentifierExtension skid = cert.Extensions.OfType<X509SubjectKeyIdentifierExtension>().FirstOrDefault();
                    return skid == null ? "" : skid.SubjectKeyIdentifier;
            }
            return "";
        }

        private static string Rdn(X509Certificate2 cert, string name)
        {
            foreach (string part in cert.Subject.Split(','))
            {
                string[] kv = part.Trim().Split(new[] { '=' }, 2);
                if (kv.Length == 2 && kv[0].Trim() == name)
                {
                    return kv[1].Trim();
                }
            }
            return null;
        }

        public static X509Certificate2 FromBase64(string cert)
        {
            cert = cert.Trim();
            return new X509Certificate2(cert.StartsWith("-----") ? Encoding.ASCII.GetBytes(cert) : Convert.FromBase64String(cert));
        }

        public static string Base64(X509Certificate2 cert)
        {
            return Convert.ToBase64String(cert.RawData);
        }

        public static string Sign(X509Certificate2 cert, byte[] data, string hash = "SHA1")
        {
            return Convert.ToBase64String(((RSACryptoServiceProvider)cert.PrivateKey).SignData(data, hash));
        }

        public static bool Verify(X509Certificate2 cert, byte[] data, string signature, string hash = "SHA1")
        {
            try
            {
                return ((RSACryptoServiceProvider)cert.PublicKey.Key).VerifyData(data, hash, Convert.FromBase64String(signature));
            }
            catch (FormatException)
            {
                return false;
            }
        }

        /// <summary>
        /// RSA PKCS#1 v1.5 encryption in blocks that fit the key, the cipher blocks joined and Base64-encoded.
        /// </summary>
        public static string Encrypt(X509Certificate2 cert, byte[] data)
        {
            RSACryptoServiceProvider rsa = (RSACryptoServiceProvider)cert.PublicKey.Key;
            int block = rsa.KeySize / 8 - 11;
            byte[] cipher = new byte[0];
            for (int i = 0; i < data.Length || i == 0; i += block)
            {
                cipher = cipher.Concat(rsa.Encrypt(data.Skip(i).Take(block).ToArray(), false)).ToArray();
            }
            return Convert.ToBase64String(cipher);
        }

        public static byte[] Decrypt(X509Certificate2 cert, string cipher)
        {
            RSACryptoServiceProvider rsa = (RSACryptoServiceProvider)cert.PrivateKey;
            byte[] data = Convert.FromBase64String(cipher);
            int block = rsa.KeySize / 8;
            byte[] plain = new byte[0];
            for (int i = 0; i < data.Length; i += block)
            {
                plain = plain.Concat(rsa.Decrypt(data.Skip(i).Take(block).ToArray(), false)).ToArray();
            }
            return plain;
        }
    }
}
