// Stand-in for the TZWY local signing service's SOAP proxy (web reference TZGMBatchSign, at the setting CESDKUrl)
// together with the service: it merges the seal data into the PDF it is sent and answers with TZSigInfo's reply
// {"errcode":"0","pdfbytes":"<Base64 PDF>"} (errcode "1" when nothing could be merged).
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using StandIns;
using System;
using System.Configuration;
using System.Web.Services.Protocols;

namespace NorvoBex.TZWY_WebReference
{
    [System.Web.Services.WebServiceBinding(Name = "TZGMBatchSignSoap", Namespace = "http://tempuri.org/")]
    public class TZGMBatchSign : SoapHttpClientProtocol
    {
        public TZGMBatchSign()
        {
            Url = ConfigurationManager.AppSettings["CESDKUrl"];
        }

        private static string Reply(byte[] pdf)
        {
            return JsonConvert.SerializeObject(pdf == null ? (object)new { errcode = "1", pdfbytes = "" } : new { errcode = "0", pdfbytes = Convert.ToBase64String(pdf) });
        }

        /// <summary>
        /// Merges the seal that the signing page at url posted (postData) into the PDF.
        /// </summary>
        public string DifferenceFileSignMerge(byte[] pdf, string url, string postData)
        {
            return Reply(PdfSeals.Apply(pdf, postData));
        }

        public string SameFileSignMerge(byte[] pdf, string data)
        {
            return Reply(PdfSeals.Apply(pdf, data));
        }
    }

    public class TZSigInfo
    {
        private readonly JObject reply;

        public TZSigInfo(string reply)
        {
            this.reply = JObject.Parse(reply);
        }

        public string getErrcode()
        {
            return (string)reply["errcode"];
        }

        public string getPdfbytes()
        {
            return (string)reply["pdfbytes"];
        }

        public override string ToString()
        {
            return "errcode=" + getErrcode();
        }
    }
}
