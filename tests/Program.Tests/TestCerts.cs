/*
 * Builds self-signed BouncyCastle certificates and writes them where the code under test reads
 * them. Make creates an RSA certificate, keeps its PKCS#12 bytes with the private key in pfx, and
 * returns it as an X509Certificate2. Install later looks those bytes up by serial number, so it
 * can only install certificates that Make produced. InsertKey chains the two steps, and MakeSM2
 * and Pem touch no shared state.
 */
using Org.BouncyCastle.Asn1.GM;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography.X509Certificates;

namespace Program.Tests
{
    /// <summary>
    /// Certificates made at run time (RSA, self-signed) and written as PFX into the stand-in certificate
    /// folder.
    /// </summary>
    public static class TestCerts
    {
        private static readonly SecureRandom random = new SecureRandom();
        // The PFX of each certificate made here, by serial number (Mono's own PFX export may drop the key).
        private static readonly Dictionary<string, byte[]> pfx = new Dictionary<string, byte[]>();

        /// <summary>
        /// Returns a self-signed RSA certificate with a fresh 2048-bit key pair on every call.
        /// keyUsage is the BouncyCastle KeyUsage bit mask and is written as a critical extension.
        /// </summary>
        public static X509Certificate2 Make(string subject, int keyUsage, DateTime notBefore, DateTime notAfter)
        {
            RsaKeyPairGenerator gen = new RsaKeyPairGenerator();
            gen.Init(new KeyGenerationParameters(random, 2048));
            AsymmetricCipherKeyPair keys = gen.GenerateKeyPair();
            X509V3CertificateGenerator cg = new X509V3CertificateGenerator();
            // A random 64-bit value lies in 0 to 2^64-1, so adding one keeps the serial positive
            // and never zero.
            cg.SetSerialNumber(new BigInteger(64, random).Add(BigInteger.One));
            cg.SetSubjectDN(new X509Name(subject));
            cg.SetIssuerDN(new X509Name(subject));
            // The validity times are converted to UTC before they go into the certificate.
            cg.SetNotBefore(notBefore.ToUniversalTime());
            cg.SetNotAfter(notAfter.ToUniversalTime());
            cg.SetPublicKey(keys.Public);
            cg.AddExtension(X509Extensions.KeyUsage, true, new KeyUsage(keyUsage));
            Org.BouncyCastle.X509.X509Certificate cert = cg.Generate(new Asn1SignatureFactory("SHA256WITHRSA", keys.Private, random));
            Pkcs12Store store = new Pkcs12StoreBuilder().Build();
            store.SetKeyEntry("key", new AsymmetricKeyEntry(keys.Private), new[] { new X509CertificateEntry(cert) });
            using (MemoryStream ms = new MemoryStream())
            {
                store.Save(ms, "1234".ToCharArray(), random);
                // The key is the BigInteger hex, which has no leading zeros, upper-cased to match
                // X509Certificate2.SerialNumber. Install trims leading zeros from its side before
                // the lookup.
                pfx[cert.SerialNumber.ToString(16).ToUpperInvariant()] = ms.ToArray();
                // Reading the saved bytes back with the same password lets the returned object
                // carry the private key.
                return new X509Certificate2(ms.ToArray(), "1234", X509KeyStorageFlags.Exportable);
            }
        }

        /// <summary>
        /// An SM2 certificate (SM3withSM2, self-signed) as DER, with its private key.
        /// </summary>
        public static byte[] MakeSM2(string subject, out ECPrivateKeyParameters privateKey)
        {
            ECKeyPairGenerator gen = new ECKeyPairGenerator();
            // The key pair is on the SM2 curve named by its object identifier. The private key is
            // handed out so callers can use it with the certificate.
            gen.Init(new ECKeyGenerationParameters(GMObjectIdentifiers.sm2p256v1, random));
            AsymmetricCipherKeyPair keys = gen.GenerateKeyPair();
            X509V3CertificateGenerator cg = new X509V3CertificateGenerator();
            cg.SetSerialNumber(new BigInteger(64, random).Add(BigInteger.One));
            cg.SetSubjectDN(new X509Name(subject));
            cg.SetIssuerDN(new X509Name(subject));
            // Validity runs from one day before now to one year after it.
            cg.SetNotBefore(DateTime.UtcNow.AddDays(-1));
            cg.SetNotAfter(DateTime.UtcNow.AddYears(1));
            cg.SetPublicKey(keys.Public);
            privateKey = (ECPrivateKeyParameters)keys.Private;
            return cg.Generate(new Asn1SignatureFactory("SM3WITHSM2", keys.Private, random)).GetEncoded();
        }

        /// <summary>
        /// Empties the stand-in certificate folder (the key) and writes the certificates with their keys into it.
        /// </summary>
        public static void Install(params X509Certificate2[] certs)
        {
            string dir = StandIns.CertFolder.Path;
            if (Directory.Exists(dir))
            {
                // Deleting first leaves exactly the given certificates in the folder, with no
                // files left over from earlier calls.
                Directory.Delete(dir, true);
            }
            Directory.CreateDirectory(dir);
            foreach (X509Certificate2 cert in certs)
            {
                // SerialNumber is the DER integer in hex and gains a leading 00 when the high bit
                // is set, so BigInteger 80FF... reads 0080FF.... Trimming the zeros matches the
                // pfx key, and a certificate not made by Make throws KeyNotFoundException.
                File.WriteAllBytes(Path.Combine(dir, cert.SerialNumber + ".pfx"), pfx[cert.SerialNumber.TrimStart('0')]);
            }
        }

        /// <summary>
        /// A key holding a signing and an encryption certificate of the subject: { sign, encrypt }.
        /// </summary>
        public static X509Certificate2[] InsertKey(string subject)
        {
            // 0xC0 sets digitalSignature and nonRepudiation, and 0x30 sets keyEncipherment and
            // dataEncipherment.
            X509Certificate2[] key = { Make(subject, 0xC0, DateTime.Now.AddDays(-1), DateTime.Now.AddYears(1)), Make(subject, 0x30, DateTime.Now.AddDays(-1), DateTime.Now.AddYears(1)) };
            Install(key);
            return key;
        }

        public static string Pem(X509Certificate2 cert)
        {
            // InsertLineBreaks wraps the Base64 body at 76 characters with CRLF, which matches the
            // CRLF around the markers.
            return "-----BEGIN CERTIFICATE-----\r\n" + Convert.ToBase64String(cert.RawData, Base64FormattingOptions.InsertLineBreaks) + "\r\n-----END CERTIFICATE-----\r\n";
        }
    }
}
