// Shared by the seal-engine stand-ins: writes seal or signature data into a PDF with PDFsharp. Each seal is kept
// in the document information under /StubSeals (an array of "page|data" strings), so what an engine merged can be
// read back from the saved file.
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using System;
using System.IO;
using System.Linq;

namespace StandIns
{
    public static class PdfSeals
    {
        /// <summary>
        /// The PDF with the seal added, or null when the bytes are not a PDF or there is no seal data.
        /// </summary>
        public static byte[] Apply(byte[] pdf, string sealData, int page = 1)
        {
            if (pdf == null || string.IsNullOrEmpty(sealData))
            {
                return null;
            }
            try
            {
                using (MemoryStream input = new MemoryStream(pdf))
                using (MemoryStream output = new MemoryStream())
                {
                    PdfDocument doc = PdfReader.Open(input, PdfDocumentOpenMode.Modify);
                    PdfArray seals = doc.Info.Elements.GetArray("/StubSeals");
                    if (seals == null)
                    {
                        seals = new PdfArray(doc);
                        doc.Info.Elements["/StubSeals"] = seals;
                    }
                    seals.Elements.Add(new PdfString(page + "|" + sealData));
                    doc.Save(output);
                    return output.ToArray();
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Adds the seal to the PDF at src and saves the result at dst (src may be dst); false when src is
        /// missing or not a PDF, or there is no seal data.
        /// </summary>
        public static bool Apply(string src, string dst, string sealData, int page = 1)
        {
            byte[] result = File.Exists(src) ? Apply(File.ReadAllBytes(src), sealData, page) : null;
            if (result != null)
            {
                File.WriteAllBytes(dst, result);
            }
            return result != null;
        }

        /// <summary>
        /// The seals written into the PDF, as "page|data".
        /// </summary>
        public static string[] Read(string pdf)
        {
            PdfDocument doc = PdfReader.Open(pdf, PdfDocumentOpenMode.Import);
            PdfArray seals = doc.Info.Elements.GetArray("/StubSeals");
            return seals == null ? new string[0] : seals.Elements.Select(e => ((PdfString)e).Value).ToArray();
        }
    }
}
