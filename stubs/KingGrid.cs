// Stand-in for the KingGrid iWebPDF .NET SDK: parses saved sign data (one seal an entry, lines "straddle:" mark
// cross-page seals) and merges the seals into the PDF from the input stream to the output stream.
using StandIns;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace com.kinggrid.pdf
{
    public abstract class KGExecute
    {
        internal abstract byte[] Apply(byte[] pdf);
    }

    public class KGPdfHummer
    {
        private readonly Stream input;
        private readonly Stream output;
        private readonly List<KGExecute> executes = new List<KGExecute>();

        private KGPdfHummer(Stream input, Stream output)
        {
            this.input = input;
            this.output = output;
        }

        public static KGPdfHummer CreateInstance(Stream input, byte[] password, Stream output, bool append)
        {
            return new KGPdfHummer(input, output);
        }

        public void AddExecute(KGExecute execute)
        {
            executes.Add(execute);
        }

        /// <summary>
        /// Writes the sealed PDF to the output and closes both streams.
        /// </summary>
        public void DoExecute()
        {
            byte[] pdf;
            using (MemoryStream ms = new MemoryStream())
            {
                input.CopyTo(ms);
                pdf = ms.ToArray();
            }
            input.Close();
            foreach (KGExecute execute in executes)
            {
                pdf = execute.Apply(pdf) ?? throw new IOException("seal not merged");
            }
            output.Write(pdf, 0, pdf.Length);
            output.Close();
        }

        public void Close()
        {
            input.Close();
            output.Close();
        }
    }
}

namespace com.kinggrid.pdf.executes.customize.iwebpdf
{
    public class KGSealInfo
    {
        private readonly string data;
        private readonly string straddleType;
        private readonly string straddleEnd;

        public KGSealInfo(string data, string straddleType, string straddleEnd)
        {
            this.data = data;
            this.straddleType = straddleType;
            this.straddleEnd = straddleEnd;
        }

        public string Data
        {
            get { return data; }
        }

        public string getStraddleType()
        {
            return straddleType;
        }

        public string getStraddleEnd()
        {
            return straddleEnd;
        }
    }

    public static class KGiWebPdfParser
    {
        /// <summary>
        /// One seal a line; a line "straddle:&lt;data&gt;" is a cross-page seal, "straddle-end:&lt;data&gt;" ends
        /// its group.
        /// </summary>
        public static List<KGSealInfo> ParserSaveSignDataToLocal(string signData)
        {
            return signData.Split(new[] { '\n' }, System.StringSplitOptions.RemoveEmptyEntries).Select(line =>
                line.StartsWith("straddle-end:") ? new KGSealInfo(line.Substring(13), "straddle", "end")
                : line.StartsWith("straddle:") ? new KGSealInfo(line.Substring(9), "straddle", null)
                : new KGSealInfo(line, null, null)).ToList();
        }
    }

    public class PdfElecSeal4SaveSignDataToLocal : com.kinggrid.pdf.KGExecute
    {
        private List<KGSealInfo> seals = new List<KGSealInfo>();

        public PdfElecSeal4SaveSignDataToLocal(object options)
        {
        }

        public void SetSealInfos(List<KGSealInfo> seals)
        {
            this.seals = seals;
        }

        internal override byte[] Apply(byte[] pdf)
        {
            foreach (KGSealInfo seal in seals)
            {
                pdf = PdfSeals.Apply(pdf, seal.Data);
            }
            return pdf;
        }
    }
}
