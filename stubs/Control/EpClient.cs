// Stand-in for the client assembly "Control" that PDFSignCombiner loads by name once the component's file
// Control\rsa.dll is installed: PdfDiscernPos writes one seal entry into the PDF through PdfSeals.
using StandIns;

namespace Alvorio.WebControl.Control
{
    public class EpClient
    {
        /// <summary>
        /// Writes the seal entry into the PDF at pdfPath and saves it at outPath; 0 on success.
        /// </summary>
        public int PdfDiscernPos(string pdfPath, string password, string sealData, string outPath)
        {
            return PdfSeals.Apply(pdfPath, outPath, sealData) ? 0 : 1;
        }
    }
}
