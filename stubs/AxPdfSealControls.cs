// Stand-ins for the PDF seal plug-ins' ActiveX controls (WinForms wrappers) that backends 66 and 381 ask for
// the key's seals: the seal images (*.png) of the stand-in certificate folder, each belonging to the key's
// signing certificate.
using Newtonsoft.Json;
using StandIns;
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;

namespace StandIns
{
    public static class SealImages
    {
        /// <summary>
        /// (name, Base64 PNG) of each seal image of the key; none when the key holds no signing certificate.
        /// </summary>
        public static Tuple<string, string>[] All()
        {
            if (SoftKey.Cert(true) == null || !Directory.Exists(CertFolder.Path))
            {
                return new Tuple<string, string>[0];
            }
            return Directory.GetFiles(CertFolder.Path, "*.png").OrderBy(f => f)
                .Select(f => Tuple.Create(Path.GetFileNameWithoutExtension(f), Convert.ToBase64String(File.ReadAllBytes(f)))).ToArray();
        }
    }
}

namespace AxWebPDFLib
{
    public class AxWebPDFCtrl : Control, System.ComponentModel.ISupportInitialize
    {
        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        /// <summary>
        /// {"sealInfo":[{"SealName","ValidEnd","SignCertSN"}],"iconData":[{"imageInfo","file","imageStr"}]}
        /// </summary>
        public string GetAllSealPicB64()
        {
            X509Certificate2 cert = SoftKey.Cert(true);
            return JsonConvert.SerializeObject(new
            {
                sealInfo = SealImages.All().Select(s => new { SealName = s.Item1, ValidEnd = cert.NotAfter.ToString("yyyy-MM-dd"), SignCertSN = cert.SerialNumber }),
                iconData = SealImages.All().Select(s => new { imageInfo = s.Item1, file = s.Item1 + ".png", imageStr = s.Item2 })
            });
        }
    }
}

namespace AxZJGGZYPDFSignatureLib
{
    public class AxZJGGZYPDFPlugInCtrl : Control, System.ComponentModel.ISupportInitialize
    {
        private string openApiServer;

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        public void Ep_InitOpenApiServer(string server)
        {
            openApiServer = server;
        }

        /// <summary>
        /// The cloud stamp's seals of the certificate: "type-name|image" records joined by ";" (seal type 1), or an
        /// error text when the certificate is not the key's or the open-API server was not set.
        /// </summary>
        public string Ep_InitCloudStamp(string p1, string p2, string p3, string p4, string certSN)
        {
            X509Certificate2 cert = SoftKey.Cert(true);
            if (string.IsNullOrEmpty(openApiServer) || cert == null || !string.Equals(cert.SerialNumber, certSN, StringComparison.OrdinalIgnoreCase))
            {
                return "error: no cloud stamp for " + certSN;
            }
            return string.Join(";", SealImages.All().Select(s => "1-" + s.Item1 + "|" + s.Item2));
        }
    }
}
