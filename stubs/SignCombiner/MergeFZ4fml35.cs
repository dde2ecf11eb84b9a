// Stand-in for the SZCA signature merger that PDFSignCombiner loads as assembly "SignCombiner": it takes the PDF
// path and the signature value, then merges that value into the PDF through PdfSeals.
using StandIns;
using System.IO;

namespace SignCombiner
{
    public class MergeFZ4fml35
    {
        private string pdfPath;
        private string signValue;

        public void ResetLogInfo()
        {
            pdfPath = null;
            signValue = null;
        }

        public bool SetPDFPath(string path)
        {
            pdfPath = path;
            return File.Exists(path);
        }

        public bool SetOperatorInfo()
        {
            return pdfPath != null;
        }

        public bool SetSignValueXML(string xml)
        {
            signValue = xml;
            return !string.IsNullOrEmpty(xml);
        }

        public bool MergeSign()
        {
            return pdfPath != null && signValue != null && PdfSeals.Apply(pdfPath, pdfPath, signValue);
        }
    }
}
