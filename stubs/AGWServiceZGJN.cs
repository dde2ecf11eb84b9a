// Stand-in for the AGW signature-verification gateway's SOAP proxy: WS_P1Verify checks the PKCS#1 signature
// over the UTF-8 original data with the signer's certificate (result 1 valid, 0 not).
using StandIns;
using System.Text;

namespace AGWServiceZGJN
{
    public class AGWService
    {
        public int Timeout { get; set; }

        public string Url { get; set; }

        public P1VerifyResp WS_P1Verify(P1VerifyReq req)
        {
            return new P1VerifyResp { result = SoftKey.Verify(SoftKey.FromBase64(req.sigCert), Encoding.UTF8.GetBytes(req.orgData), req.signedData) ? 1 : 0 };
        }
    }

    public class P1VerifyResp
    {
        public int result;
    }

    public class CkCertReq
    {
        public string appID;
        public string operID;
        public string cert;
    }

    public class P1VerifyReq
    {
        public string appID;
        public string operID;
        public string orgData;
        public string sigCert;
        public string signedData;
    }
}
