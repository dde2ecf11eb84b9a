// Stand-ins for the vendors' seal and signature engines that PDFSignCombiner merges with: native wrappers (EDCCom,
// PDFSerSign*, the XS API, the HWPostil control command, the ZENVIRO export), COM components (the XS server
// signature, the auto-seal client, the secure seal client, the TZCA merger, Biceng, BJCA), .NET SDKs (the seal
// service client, XSSignatureframework, EpSignature WXMerge, KingGrid iWebPDF) and the TZGM batch-sign SOAP
// proxy. Each really writes the seal data into the PDF (PdfSeals) and answers with its engine's success code.
using StandIns;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace NorvoBex.WebControls
{
    public static class EDCCom
    {
        public static uint Com_PdfCom(string inPdf, string sigInfoXml, string outPdf)
        {
            return PdfSeals.Apply(inPdf, outPdf, File.Exists(sigInfoXml) ? File.ReadAllText(sigInfoXml) : "") ? 0u : 1u;
        }

        public static uint Com_EdcCom(string inFile, string sigInfoXml, string outPdf)
        {
            return Com_PdfCom(inFile, sigInfoXml, outPdf);
        }
    }

    public static class PDFSerSign
    {
        public static int MergeSeal(string pdf, string data)
        {
            return PdfSeals.Apply(pdf, pdf, data) ? 0 : 1;
        }
    }

    public static class PDFSerSign_AZT
    {
        public static bool MergeRealSignature(string pdf, string data)
        {
            return PdfSeals.Apply(pdf, pdf, data);
        }
    }

    public static class PDFSerSign_TZWY
    {
        public static bool MergeRealSignature(string pdf, string data)
        {
            return PdfSeals.Apply(pdf, pdf, data);
        }
    }

    public static class PDFSerSign4FJ
    {
        public static bool InsertXMLFromFileToFile(string src, string dst, string xml)
        {
            return PdfSeals.Apply(src, dst, xml);
        }
    }

    /// <summary>
    /// The XS seal API's native export: adds the seal file to the working copy destPdf (made from srcPdf when it
    /// does not exist yet).
    /// </summary>
    public static class XSApi
    {
        public static bool XS_API_MergeSignature(string srcPdf, string sealFile, int pageNo, string destPdf, int orgDocType)
        {
            return File.Exists(sealFile) && PdfSeals.Apply(File.Exists(destPdf) ? destPdf : srcPdf, destPdf, File.ReadAllText(sealFile), pageNo);
        }
    }

    /// <summary>
    /// The ZENVIRO seal DLL's exports: merge seal data into the PDF in place; 0 = ok.
    /// </summary>
    public static class ZenviroApi
    {
        public static int MergeSealByFileName(string pdfPath, string mode, string signData)
        {
            return PdfSeals.Apply(pdfPath, pdfPath, signData) ? 0 : 1;
        }
    }

    /// <summary>
    /// The HWPostil control's command interface: 500001 opens a document (a handle), 500006 sets a display
    /// option, 500008 sets an option (pos_b64_value: the seal; the others, pos_formartIndex_value among them,
    /// position it), 500003 saves the document with its seal if one was set (1 = ok), 930188 signs the data into the file
    /// directly (1 = ok).
    /// </summary>
    public static class HWPostil
    {
        private static readonly Dictionary<int, string[]> documents = new Dictionary<int, string[]>();

        public static int InternalCmd(int command, int handle, string p1, string p2, StringBuilder p3)
        {
            lock (documents)
            {
                switch (command)
                {
                    case 500001:
                        if (!File.Exists(p1))
                        {
                            return 0;
                        }
                        int id = documents.Count + 1;
                        documents[id] = new[] { p1, "" };
                        return id;
                    case 500006:
                        return documents.ContainsKey(handle) ? 0 : -1;
                    case 500008:
                        if (!documents.ContainsKey(handle))
                        {
                            return 0;
                        }
                        if (p1 == "pos_b64_value")
                        {
                            documents[handle][1] = p2;
                        }
                        return 1;
                    case 500003:
                        if (!documents.ContainsKey(handle))
                        {
                            return 0;
                        }
                        if (documents[handle][1] == "")
                        {
                            if (Path.GetFullPath(documents[handle][0]) != Path.GetFullPath(p1))
                            {
                                File.Copy(documents[handle][0], p1, true);
                            }
                            return 1;
                        }
                        return PdfSeals.Apply(documents[handle][0], p1, documents[handle][1]) ? 1 : 0;
                    case 930188:
                        return PdfSeals.Apply(p2, p2, p1) ? 1 : 0;
                }
                return 0;
            }
        }
    }
}

namespace XSServerSignatureLib
{
    public interface IServerSignature
    {
        string XSCalcHash(string pdf);
        void XSAddMergeDataFromFileEx(string file1, string file2);
        int XSMergeSignatureEx(string pdf, string password);
        void RemoveAll();
        void AddMergeData(string data);
        void AddMergeDataFromFile(string path);
        int MergeFile(string pdf, string password);
    }

    public interface ServerSignature : IServerSignature
    {
    }

    /// <summary>
    /// The XS server-signature component (COM class {C930D992-1416-4443-80D7-2B3533B131F5}): pending merge data,
    /// merged into a PDF in place (0 = ok).
    /// </summary>
    [Guid("C930D992-1416-4443-80D7-2B3533B131F5")]
    public class ServerSignatureClass : ServerSignature
    {
        private readonly List<string> pending = new List<string>();

        public string XSCalcHash(string pdf)
        {
            using (System.Security.Cryptography.SHA256 sha = System.Security.Cryptography.SHA256.Create())
            {
                return Convert.ToBase64String(sha.ComputeHash(File.ReadAllBytes(pdf)));
            }
        }

        public void XSAddMergeDataFromFileEx(string file1, string file2)
        {
            pending.Add(File.ReadAllText(file1).Trim() + File.ReadAllText(file2).Trim());
        }

        public int XSMergeSignatureEx(string pdf, string password)
        {
            return MergeFile(pdf, password);
        }

        public void RemoveAll()
        {
            pending.Clear();
        }

        public void AddMergeData(string data)
        {
            pending.Add(data);
        }

        public void AddMergeDataFromFile(string path)
        {
            pending.Add(File.ReadAllText(path));
        }

        public int MergeFile(string pdf, string password)
        {
            if (pending.Count == 0)
            {
                return 2;
            }
            return pending.All(data => PdfSeals.Apply(pdf, pdf, data)) ? 0 : 1;
        }
    }
}

namespace XSTIMESTAMPSERVERLib
{
    public interface ITimeStamp
    {
        void RemoveAll();
        void AddMergeData(string filePath);
        int OpenFile(string pdf, string password);
    }
}

namespace AUTOSEALCOMCLTLib
{
    /// <summary>
    /// The local auto-seal client: seals the work file at keywords with a seal code, then saves it.
    /// </summary>
    public class SealCltClass
    {
        private string workFile;
        private readonly List<string> seals = new List<string>();
        private string lastError = "";

        public int initilize_set_ex(string ini, string ip, string packageId, string workFile, string p5, string p6, int mode)
        {
            this.workFile = workFile;
            seals.Clear();
            return 0;
        }

        public void first_add_seal_by_key(string sealCode, string keyword, bool multiple, int offsetX, int offsetY, bool all, ref bool ok)
        {
            ok = !string.IsNullOrEmpty(sealCode) && !string.IsNullOrEmpty(keyword) && File.Exists(workFile) && File.ReadAllText(workFile).Contains(keyword);
            if (ok)
            {
                seals.Add(sealCode + "@" + keyword);
            }
            else
            {
                lastError = "keyword not found: " + keyword;
            }
        }

        public void get_last_error_description(ref string error)
        {
            error = lastError;
        }

        public void final_convert_document_x(string outFile, bool p2, bool p3, ref int ret)
        {
            byte[] pdf = File.Exists(workFile) ? File.ReadAllBytes(workFile) : null;
            foreach (string seal in seals)
            {
                pdf = PdfSeals.Apply(pdf, seal);
            }
            ret = pdf == null ? 1 : 0;
            if (pdf != null)
            {
                File.WriteAllBytes(outFile, pdf);
            }
        }
    }
}

namespace StandIns
{
    /// <summary>
    /// The secure-HTTP seal client (COM class {9FC92D1C-7B25-4ADC-A5F4-4DD682BA8524}): a request is the Base64 of
    /// '★'-separated fields whose second is the PDF to seal; the whole request is the seal. "0" = ok.
    /// </summary>
    [Guid("9FC92D1C-7B25-4ADC-A5F4-4DD682BA8524")]
    public class SecureSealClient
    {
        public void Calling(string mode)
        {
        }

        public object ReturnString(string request)
        {
            string[] fields = Encoding.Default.GetString(Convert.FromBase64String(request)).Replace("\"", "").Split('★');
            return fields.Length > 1 && PdfSeals.Apply(fields[1], fields[1], string.Join("★", fields)) ? "0" : "1";
        }
    }

    /// <summary>
    /// The TZCA merger (COM class {459FBA48-7B87-4376-BA90-525A9CF932F8}).
    /// </summary>
    [Guid("459FBA48-7B87-4376-BA90-525A9CF932F8")]
    public class TzcaMerger
    {
        public bool MergeSeal(string info, string pdf, string password)
        {
            return PdfSeals.Apply(pdf, pdf, info);
        }
    }
}

namespace BicengPdfLib
{
    public interface CPdfWnd
    {
        int DisplayDPI { get; set; }
        void Load(string path);
        void SaveAs(string path);
    }

    public class CPdfWndClass : CPdfWnd
    {
        public byte[] Bytes;

        public int DisplayDPI { get; set; }

        public void Load(string path)
        {
            Bytes = File.ReadAllBytes(path);
        }

        public void SaveAs(string path)
        {
            File.WriteAllBytes(path, Bytes);
        }
    }
}

namespace BicengPdfSealLib
{
    public interface CPdfDocument
    {
        BicengPdfLib.CPdfWnd Document { get; set; }
        void MergeSeal(string sealData);
    }

    public class CPdfDocumentClass : CPdfDocument
    {
        public BicengPdfLib.CPdfWnd Document { get; set; }

        public void MergeSeal(string sealData)
        {
            BicengPdfLib.CPdfWndClass wnd = (BicengPdfLib.CPdfWndClass)Document;
            wnd.Bytes = PdfSeals.Apply(wnd.Bytes, sealData) ?? throw new COMException("seal not merged");
        }
    }
}

namespace BCStandardDataLib
{
    public interface CStandardDataObject
    {
        void LoadFrom(string data);
        StandardExtraData ExtraData { get; }
    }

    public class CStandardDataObjectClass : CStandardDataObject
    {
        private string data = "";

        public void LoadFrom(string data)
        {
            this.data = data;
        }

        public StandardExtraData ExtraData
        {
            get { return new StandardExtraData(data); }
        }
    }

    /// <summary>
    /// Named values of the seal data: "name=value" pairs separated by ';'.
    /// </summary>
    public class StandardExtraData
    {
        private readonly string data;

        public StandardExtraData(string data)
        {
            this.data = data;
        }

        public object get_Value(string name)
        {
            string pair = data.Split(';').FirstOrDefault(p => p.StartsWith(name + "="));
            if (pair == null)
            {
                throw new COMException("no value " + name);
            }
            return int.Parse(pair.Substring(name.Length + 1));
        }
    }
}

namespace BJCAPdfSealLib
{
    public class BJCAPdfSealClass
    {
        public int Pdf_PackLastSignPart(string srcPathBase64, string dstPathBase64, string signData)
        {
            return PdfSeals.Apply(Encoding.UTF8.GetString(Convert.FromBase64String(srcPathBase64)), Encoding.UTF8.GetString(Convert.FromBase64String(dstPathBase64)), signData) ? 0 : 1;
        }
    }
}

namespace SealServiceClientLib
{
    public interface ISealServiceClient
    {
        byte[] CallServiceMergeSeal(string mergeType, byte[] document, string data, int tries);
    }

    public static class SealServiceClientFactory
    {
        public static ISealServiceClient Instance
        {
            get { return new SealServiceClient(); }
        }

        private class SealServiceClient : ISealServiceClient
        {
            public byte[] CallServiceMergeSeal(string mergeType, byte[] document, string data, int tries)
            {
                return PdfSeals.Apply(document, data) ?? new byte[0];
            }
        }
    }
}

namespace XSSignatureframework
{
    public static class SignatureOperation
    {
        public static bool MergeRealSignature(string pdf, string data)
        {
            return PdfSeals.Apply(pdf, pdf, data);
        }
    }
}

namespace EpSignature.epsignature.api
{
    public static class EpSignatureApi
    {
        /// <summary>
        /// The PDF with every seal merged, or null.
        /// </summary>
        public static byte[] WXMerge(byte[] pdf, List<string> signData)
        {
            foreach (string seal in signData)
            {
                pdf = PdfSeals.Apply(pdf, seal);
            }
            return pdf;
        }
    }
}
