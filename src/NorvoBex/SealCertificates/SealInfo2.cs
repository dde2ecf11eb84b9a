/*
 * Holds one seal's fields, all public strings with no checks: name, image, type, data, GUID,
 * certificate details, time and picture height and width.
 */
namespace NorvoBex.SealCertificates
{
    public class SealInfo2
    {
        public string index;

        public string sealname;

        public string sealimg;

        public string sealtype;

        public string sealdata;

        public string sealguid;

        public string encrypttype;

        public string signcert;

        public string dealimgtype;

        public string sealtime;

        public string certname;

        public string sealPicH;

        public string sealPicW;
    }
}
