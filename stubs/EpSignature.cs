// Stand-in for the maker's EpSignature library: Base64 decoding, SM2 signature verification with a
// certificate's key (BouncyCastle), the signature-verification-server client SvsManager (verifies RSA PKCS#1
// locally; nonzero = valid), and the electronic-seal parser (GM/T 0031).
using Newtonsoft.Json;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Signers;
using StandIns;
using System;

namespace EpSignature.epsignature.utils
{
    public static class Base64Util
    {
        public static byte[] decode(string text)
        {
            return Convert.FromBase64String(text);
        }
    }

    public static class GMUtil
    {
        /// <summary>
        /// SM3-with-SM2 check of the DER signature over the data with the certificate's public key.
        /// </summary>
        public static bool verifyByCert(byte[] signature, byte[] data, byte[] cert)
        {
            try
            {
                ECPublicKeyParameters key = (ECPublicKeyParameters)new Org.BouncyCastle.X509.X509CertificateParser().ReadCertificate(cert).GetPublicKey();
                SM2Signer signer = new SM2Signer();
                signer.Init(false, key);
                signer.BlockUpdate(data, 0, data.Length);
                return signer.VerifySignature(signature);
            }
            catch (Exception)
            {
                return false;
            }
        }
    }

    public static class SvsManager
    {
        public static int VerifyCertSign(byte[] data, string certBase64, string signBase64)
        {
            return SoftKey.Verify(SoftKey.FromBase64(certBase64), data, signBase64) ? 1 : 0;
        }
    }
}

namespace EpSignature.epsignature.asn1.check
{
    /// <summary>
    /// Reads an electronic seal (GM/T 0031 SES_Seal, DER): the seal's name from its property and its picture
    /// with its size in millimetres, as JSON {"name","picture","width","height"}.
    /// </summary>
    public class EpStampCheckApiUtil
    {
        public string parseSeal(string base64Seal)
        {
            Asn1Sequence sealInfo = (Asn1Sequence)((Asn1Sequence)Asn1Object.FromByteArray(Convert.FromBase64String(base64Seal)))[0];
            Asn1Sequence property = (Asn1Sequence)sealInfo[2];
            Asn1Sequence picture = (Asn1Sequence)sealInfo[3];
            return JsonConvert.SerializeObject(new
            {
                name = ((IAsn1String)property[1]).GetString(),
                picture = Convert.ToBase64String(((Asn1OctetString)picture[1]).GetOctets()),
                width = ((DerInteger)picture[2]).IntValueExact,
                height = ((DerInteger)picture[3]).IntValueExact
            });
        }
    }

    public class EpStampCheckApi
    {
        /// <summary>
        /// The seal's name; "" when the data is not a seal.
        /// </summary>
        public SealCheckResult GetSeal(string base64Seal)
        {
            try
            {
                return new SealCheckResult { sealname = (string)Newtonsoft.Json.Linq.JObject.Parse(new EpStampCheckApiUtil().parseSeal(base64Seal))["name"] };
            }
            catch (Exception)
            {
                return new SealCheckResult { sealname = "" };
            }
        }
    }

    public class SealCheckResult
    {
        public string sealname;
    }
}
