using System;
using System.Security.Cryptography;
using System.Text;

namespace AlvorioServiceSecurity.Util
{
    /// <summary>
    /// An access key with the secret that signs its tokens.
    /// </summary>
    public class Mac
    {
        public string AccessKey { get; private set; }

        private readonly byte[] secretKey;

        public Mac(string accessKey, byte[] secretKey)
        {
            AccessKey = accessKey;
            this.secretKey = secretKey;
        }

        /// <summary>
        /// URL-safe Base64 of the HMAC-SHA1 of the data under the secret key.
        /// </summary>
        public string Sign(string data)
        {
            using (HMACSHA1 hmac = new HMACSHA1(secretKey))
            {
                return Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(data))).Replace('+', '-').Replace('/', '_');
            }
        }
    }
}
