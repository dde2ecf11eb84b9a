namespace AlvorioServiceSecurity.Auth
{
    using AlvorioServiceSecurity.Util;

    /// <summary>
    /// Time-limited tokens: "accessKey:signature:deadline", the deadline in Unix seconds and the signature the
    /// HMAC of "accessKey:deadline" under the secret key.
    /// </summary>
    public static class TokenAuth
    {
        public static string CreateToken(Mac mac, long expireSeconds)
        {
            long deadline = NorvoBex.ComFunction.GetUTCTime() + expireSeconds;
            return mac.AccessKey + ":" + mac.Sign(mac.AccessKey + ":" + deadline) + ":" + deadline;
        }
    }
}
