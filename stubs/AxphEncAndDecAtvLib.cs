// Stand-in for the cloud encrypt/decrypt ActiveX control (WinForms wrapper). SOF_EncryptData encrypts with
// AES under a key derived from the app id, app secret and service code (outData, Base64 of IV and cipher) and
// makes an emergency copy: a token "bussId|unisCid|key" (Base64) from which SOF_VerifyToken reads the business
// id (the service code) and the unified credit code (the app id), and with which SOF_DecryptDataEmergency opens
// the cipher again. SOF_VerifySign checks an RSA signature over the text with the certificate. 0 means success.
using StandIns;
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;

namespace AxphEncAndDecAtvLib
{
    public class AxphEncAndDecAtv : Control, System.ComponentModel.ISupportInitialize
    {
        public string outData = "";
        public string outEmergencyData = "";
        public string outBussId = "";
        public string outUnisCid = "";

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        private static byte[] Key(string appId, string appSecret, string serviceCode)
        {
            using (SHA256 sha = SHA256.Create())
            {
                return sha.ComputeHash(Encoding.UTF8.GetBytes(appId + "|" + appSecret + "|" + serviceCode)).Take(16).ToArray();
            }
        }

        private static string Crypt(byte[] key, string data, bool encrypt)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = key;
                if (encrypt)
                {
                    byte[] plain = Encoding.UTF8.GetBytes(data);
                    return Convert.ToBase64String(aes.IV.Concat(aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length)).ToArray());
                }
                byte[] all = Convert.FromBase64String(data);
                aes.IV = all.Take(16).ToArray();
                return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(all, 16, all.Length - 16));
            }
        }

        public int SOF_EncryptData(string appId, string appSecret, string p3, string p4, string p5, string data, string serviceCode, int encryptType)
        {
            byte[] key = Key(appId, appSecret, serviceCode);
            outData = Crypt(key, data, true);
            outEmergencyData = Convert.ToBase64String(Encoding.UTF8.GetBytes(serviceCode + "|" + appId + "|" + Convert.ToBase64String(key)));
            return 0;
        }

        public int SOF_DecryptData(string appId, string appSecret, string cipher, string serviceCode, int encryptType)
        {
            try
            {
                outData = Crypt(Key(appId, appSecret, serviceCode), cipher, false);
                return 0;
            }
            catch (Exception)
            {
                return 1;
            }
        }

        private static string[] Token(string token)
        {
            string[] parts = Encoding.UTF8.GetString(Convert.FromBase64String(token)).Split('|');
            if (parts.Length != 3)
            {
                throw new FormatException("token");
            }
            return parts;
        }

        public int SOF_VerifyToken(string token)
        {
            try
            {
                string[] parts = Token(token);
                outBussId = parts[0];
                outUnisCid = parts[1];
                return 0;
            }
            catch (Exception)
            {
                return 1;
            }
        }

        public int SOF_DecryptDataEmergency(string cipher, string emergency, string bussId, string unisCid)
        {
            try
            {
                string[] parts = Token(emergency);
                if (parts[0] != bussId || parts[1] != unisCid)
                {
                    return 2;
                }
                outData = Crypt(Convert.FromBase64String(parts[2]), cipher, false);
                return 0;
            }
            catch (Exception)
            {
                return 1;
            }
        }

        public int SOF_VerifySign(string cert, string sign, string origin, int flag)
        {
            return SoftKey.Verify(SoftKey.FromBase64(cert), Encoding.UTF8.GetBytes(origin), sign) ? 0 : 1;
        }
    }
}
