// Stand-ins for the PDF seal plug-ins the document control asks on the server: seal readers (AxOcxToChen,
// AxBJCAPdfSeal) answering with the stand-in key's seal images, a PDF signing SDK (AxActiveX) that signs an
// opened PDF with the key when the PIN is right and writes the signature into it (PdfSeals), the seal counter
// that the plug-in's CLSID names, and the CertificateLib certificate collection (the key's signing
// certificates, by issuer).
using StandIns;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace StandIns
{
    public static class PdfSignatures
    {
        /// <summary>
        /// Signatures in a PDF file: its /ByteRange entries and the seals a stand-in wrote (PdfSeals).
        /// </summary>
        public static int Count(string pdfPath)
        {
            int stamped;
            try
            {
                stamped = PdfSeals.Read(pdfPath).Length;
            }
            catch (Exception)
            {
                stamped = 0;
            }
            return Regex.Matches(Encoding.GetEncoding("ISO-8859-1").GetString(File.ReadAllBytes(pdfPath)), @"/ByteRange\s*\[").Count + stamped;
        }
    }

    /// <summary>
    /// The plug-in's seal counter, COM class {E77E049B-23FC-4DB8-B756-60529A35FAD5}.
    /// </summary>
    [Guid("E77E049B-23FC-4DB8-B756-60529A35FAD5")]
    public class PdfSealCounter
    {
        public int GetFileSealsCount(string base64Path)
        {
            return PdfSignatures.Count(Encoding.UTF8.GetString(Convert.FromBase64String(base64Path)));
        }
    }
}

namespace AxOCXTOCHENLib
{
    public class AxOcxToChen : Control
    {
        public void XSAddAboutLicense(string license)
        {
        }

        /// <summary>
        /// The key's seals as "name,imageBase64" entries joined by "|".
        /// </summary>
        public string ReadSealInfo()
        {
            return string.Join("|", SealImages.All().Select(s => s.Item1 + "," + s.Item2));
        }
    }
}

namespace AxBJCAPdfSealLib
{
    public class AxBJCAPdfSeal : Control, System.ComponentModel.ISupportInitialize
    {
        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        /// <summary>
        /// The key's seals as JSON [{"name","image"}].
        /// </summary>
        public string GetSealList()
        {
            Tuple<string, string>[] seals = SealImages.All();
            return seals.Length == 0 ? "" : Newtonsoft.Json.JsonConvert.SerializeObject(seals.Select(s => new { name = s.Item1, image = s.Item2 }));
        }
    }
}

namespace AxXSPDFComSDKEpUDLib
{
    public class AxActiveX : Control
    {
        private string file;

        public void UnLockActiveX(string user, string key)
        {
        }

        public void XS_API_SetLayeoutDesignMode(string mode)
        {
        }

        public void FX_SignPDF_AddAboutLicense(string license)
        {
        }

        public bool OpenFile(string path, string password)
        {
            file = File.Exists(path) && Encoding.ASCII.GetString(File.ReadAllBytes(path).Take(4).ToArray()) == "%PDF" ? path : null;
            return file != null;
        }

        /// <summary>
        /// Signs the open file with the key's seal certificate when the PIN is the key's.
        /// </summary>
        public bool AddSignatureFromSearchType(string type, int index, string pin)
        {
            X509Certificate2 cert = SoftKey.Cert(true);
            if (file == null || cert == null || pin != SoftKey.Pin)
            {
                return false;
            }
            return PdfSeals.Apply(file, file, SoftKey.Sign(cert, File.ReadAllBytes(file)));
        }

        public int GetCurrentSignatureCount()
        {
            return file == null ? 0 : PdfSignatures.Count(file);
        }
    }
}

namespace CertificateLib
{
    public class CertificateCollectionXClass
    {
        private readonly List<CertificateXClass> loaded = new List<CertificateXClass>();

        public int Quiet { get; set; }
        public int CryptoInterface { get; set; }
        public string ProviderModuleName { get; set; }
        public int CF_KeyUsage { get; set; }
        public string CF_Issuer_Contains { get; set; }

        public int Load()
        {
            loaded.Clear();
            X509Certificate2 cert = SoftKey.Cert(CF_KeyUsage != 0x10, CF_Issuer_Contains);
            if (cert != null)
            {
                loaded.Add(new CertificateXClass(cert));
            }
            return loaded.Count;
        }

        public object GetAt(int index)
        {
            return loaded[index];
        }

        public object SelectCertificateDialog()
        {
            return loaded.FirstOrDefault();
        }
    }

    public class CertificateXClass
    {
        private readonly X509Certificate2 cert;

        public CertificateXClass(X509Certificate2 cert)
        {
            this.cert = cert;
        }

        public string NotAfterSystemTime
        {
            get { return SoftKey.Info(cert, "notafter"); }
        }
    }
}
