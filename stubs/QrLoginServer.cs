// Stand-in for the QR login server behind the certificate QR dialog (setting QRLoginServer). A dialog opens a
// session (its token must be signed with the secret given here), the phone app scans it (ScanPending stands
// for the phone: it answers the oldest waiting session with the stand-in key's certificates and device
// number), and the dialog's polls get {"status":"wait"} until then, then the answer.
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace StandIns
{
    public class QrLoginServer : LoopbackServer
    {
        private readonly string url;
        private readonly string secret;
        private readonly List<string> waiting = new List<string>();
        private readonly Dictionary<string, object> answers = new Dictionary<string, object>();
        private readonly Dictionary<string, Dictionary<string, string>> exts = new Dictionary<string, Dictionary<string, string>>();

        public QrLoginServer(string url, string secret) : base(url)
        {
            this.url = url;
            this.secret = secret;
        }

        /// <summary>
        /// A token "accessKey:signature:deadline" is good when the signature is the URL-safe Base64 HMAC-SHA1 of
        /// "accessKey:deadline" under the secret and the deadline (Unix seconds) has not passed.
        /// </summary>
        public static bool ValidToken(string token, string secret)
        {
            string[] parts = (token ?? "").Split(':');
            long deadline;
            if (parts.Length != 3 || !long.TryParse(parts[2], out deadline) || deadline < DateTimeOffset.UtcNow.ToUnixTimeSeconds())
            {
                return false;
            }
            using (HMACSHA1 hmac = new HMACSHA1(Encoding.UTF8.GetBytes(secret)))
            {
                return parts[1] == Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(parts[0] + ":" + parts[2]))).Replace('+', '-').Replace('/', '_');
            }
        }

        protected override string Answer(HttpListenerRequest request, string body)
        {
            Dictionary<string, string> form = Form(body);
            lock (waiting)
            {
                if (request.Url.AbsolutePath.EndsWith("/session"))
                {
                    if (!ValidToken(Field(form, "token"), secret))
                    {
                        return "{\"error\":\"bad token\"}";
                    }
                    string id = Guid.NewGuid().ToString("N");
                    waiting.Add(id);
                    exts[id] = JsonConvert.DeserializeObject<Dictionary<string, string>>(Field(form, "ext")) ?? new Dictionary<string, string>();
                    return JsonConvert.SerializeObject(new { sessionid = id, qrcode = url + "scan?sessionid=" + id });
                }
                object answer;
                if (answers.TryGetValue(Field(form, "sessionid"), out answer))
                {
                    return JsonConvert.SerializeObject(answer);
                }
                return waiting.Contains(Field(form, "sessionid")) ? "{\"status\":\"wait\"}" : "{\"status\":\"cancel\"}";
            }
        }

        /// <summary>
        /// The phone app: answers the oldest waiting session with the key's certificates; false when no session
        /// waits or the key holds no certificates.
        /// </summary>
        public bool ScanPending()
        {
            X509Certificate2 sign = SoftKey.Cert(true);
            X509Certificate2 encrypt = SoftKey.Cert(false);
            lock (waiting)
            {
                if (waiting.Count == 0 || sign == null || encrypt == null)
                {
                    return false;
                }
                string id = waiting[0];
                waiting.RemoveAt(0);
                answers[id] = new
                {
                    status = "done",
                    serverurl = url,
                    sessionid = id,
                    sessionkey = Guid.NewGuid().ToString("N"),
                    appid = SoftKey.DeviceNumber,
                    appsecret = Guid.NewGuid().ToString("N"),
                    qrinfo = new
                    {
                        ext = exts[id],
                        certobject = new { signcert = SoftKey.Base64(sign), decryptcert = SoftKey.Base64(encrypt), devicenum = SoftKey.DeviceNumber, dognum = SoftKey.DeviceNumber }
                    }
                };
                return true;
            }
        }
    }
}
