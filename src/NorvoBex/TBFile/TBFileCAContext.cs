using System.Collections.Generic;

namespace NorvoBex.TBFile
{
    /// <summary>
    /// QR-scan login context handed to CABase.ProcessTBFileRequest; the lower-case members carry the QR
    /// server's JSON reply as it comes.
    /// </summary>
    public class TBFileCAContext
    {
        public string AppName;
        public string AppUrl;
        public string mp_serverurl;
        public string SessionId;
        public string SessionKey;
        // app id / organisation code
        public string AppId;
        // app secret / work code
        public string AppSecret;
        public TBFileCABody body = new TBFileCABody();
    }

    public class TBFileCABody
    {
        public TBFileCAQRInfo qrinfo = new TBFileCAQRInfo();
    }

    public class TBFileCAQRInfo
    {
        public Dictionary<string, string> ext = new Dictionary<string, string>();
        public TBFileCACertObject certobject;
    }

    public class TBFileCACertObject
    {
        public string signcert;
        public string decryptcert;
        public string devicenum;
        public string dognum;
    }

    /// <summary>
    /// Reply of the activation service: { "custom": { "activecode": "..." } }.
    /// </summary>
    public class TBFileCAQRResponse
    {
        public TBFileCAQRCustom custom;
    }

    public class TBFileCAQRCustom
    {
        public string activecode;
    }
}
