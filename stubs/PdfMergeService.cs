// Stand-in for the HTTP merge service at the setting PdfSignCombinerUrl: takes the form fields orgdocfile1 (the
// PDF, Base64) and orgdocfile2 (the seal) with action=MergeSeal and answers {"code":200,"frodSealData":<Base64 of
// the PDF with the seal>}, or {"code":500} when nothing could be merged.
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net;

namespace StandIns
{
    public class PdfMergeService : LoopbackServer
    {
        public PdfMergeService(string url) : base(url)
        {
        }

        protected override string Answer(HttpListenerRequest request, string body)
        {
            Dictionary<string, string> form = Form(body);
            byte[] merged = null;
            try
            {
                merged = Field(form, "action") == "MergeSeal" ? PdfSeals.Apply(Convert.FromBase64String(Field(form, "orgdocfile1")), Field(form, "orgdocfile2")) : null;
            }
            catch (FormatException)
            {
            }
            return merged == null ? JsonConvert.SerializeObject(new { code = 500 }) : JsonConvert.SerializeObject(new { code = 200, frodSealData = Convert.ToBase64String(merged) });
        }
    }
}
