// Stand-ins for the PDF seal plug-ins' ActiveX controls (WinForms wrappers) that backends 66 and 381 ask for
// the key's seals: the seal images (*.png) of the stand-in certificate folder, each belonging to the key's
// signing certificate; AxZJGGZYPDFPlugInCtrl also opens a PDF and signs it at a keyword with the key, writing
// the signature into the file (PdfSeals).
using Newtonsoft.Json;
using StandIns;
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;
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

        /// <summary>
        /// The seal as an electronic seal (GM/T 0031 SES_Seal layout, DER, Base64): header, id, property with
        /// the name, picture (PNG, 40 x 40 mm), and the signing certificate's signature over the seal info.
        /// </summary>
        public static string SesSeal(string name, string pngBase64)
        {
            Org.BouncyCastle.Asn1.DerSequence info = new Org.BouncyCastle.Asn1.DerSequence(
                new Org.BouncyCastle.Asn1.DerSequence(new Org.BouncyCastle.Asn1.DerIA5String("ES"), new Org.BouncyCastle.Asn1.DerInteger(4)),
                new Org.BouncyCastle.Asn1.DerIA5String(SoftKey.DeviceNumber + ":" + name),
                new Org.BouncyCastle.Asn1.DerSequence(new Org.BouncyCastle.Asn1.DerInteger(1), new Org.BouncyCastle.Asn1.DerUtf8String(name)),
                new Org.BouncyCastle.Asn1.DerSequence(new Org.BouncyCastle.Asn1.DerIA5String("png"), new Org.BouncyCastle.Asn1.DerOctetString(Convert.FromBase64String(pngBase64)), new Org.BouncyCastle.Asn1.DerInteger(40), new Org.BouncyCastle.Asn1.DerInteger(40)));
            X509Certificate2 cert = SoftKey.Cert(true);
            Org.BouncyCastle.Asn1.DerOctetString signature = new Org.BouncyCastle.Asn1.DerOctetString(Convert.FromBase64String(SoftKey.Sign(cert, info.GetEncoded())));
            return Convert.ToBase64String(new Org.BouncyCastle.Asn1.DerSequence(info, signature).GetEncoded());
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

        private string file;

        public void Ep_ShowToolBarButton(int id, int show)
        {
        }

        /// <summary>
        /// 1 when the file is a PDF.
        /// </summary>
        public int Ep_OpenFile(string path, string user, string password)
        {
            file = File.Exists(path) && Encoding.ASCII.GetString(File.ReadAllBytes(path).Take(4).ToArray()) == "%PDF" ? path : null;
            return file == null ? 0 : 1;
        }

        /// <summary>
        /// Signs the open PDF at the keyword with the key's seal certificate; 0 when the PIN is the key's and
        /// the keyword is in the file.
        /// </summary>
        public int Ep_AddSignatureFromKeyWord(string keyword, int index, string pin, int x, int y)
        {
            X509Certificate2 cert = SoftKey.Cert(true);
            if (file == null || cert == null || pin != SoftKey.Pin || !File.ReadAllText(file).Contains(keyword))
            {
                return 1;
            }
            return PdfSeals.Apply(file, file, SoftKey.Sign(cert, File.ReadAllBytes(file))) ? 0 : 1;
        }

        public int Ep_GetSignatureCount()
        {
            return file == null ? 0 : PdfSignatures.Count(file);
        }

        public void Ep_InitOpenApiServer(string server)
        {
            openApiServer = server;
        }

        /// <summary>
        /// The cloud stamp's seals of the key, named by its certificate's serial number or its device number:
        /// {"msg":"操作成功","file":[{"name","imageStr"}]} when the open-API server asks for RETURN=IMAGEARRAY, else
        /// {"msg":"操作成功","seals":"sn,name。image|..."}; an error text when the key is not the one named.
        /// </summary>
        public string Ep_InitCloudStamp(string p1, string p2, string p3, string p4, string certSN)
        {
            X509Certificate2 cert = SoftKey.Cert(true);
            if (cert == null || string.IsNullOrEmpty(certSN) || !string.Equals(cert.SerialNumber, certSN, StringComparison.OrdinalIgnoreCase) && certSN != SoftKey.DeviceNumber)
            {
                return "error: no cloud stamp for " + certSN;
            }
            if ((openApiServer ?? "").Contains("RETURN=IMAGEARRAY"))
            {
                return JsonConvert.SerializeObject(new { msg = "操作成功", file = SealImages.All().Select(s => new { name = s.Item1, imageStr = s.Item2 }) });
            }
            return JsonConvert.SerializeObject(new { msg = "操作成功", seals = string.Join("|", SealImages.All().Select(s => cert.SerialNumber + "," + s.Item1 + "。" + s.Item2)) });
        }
    }
}
