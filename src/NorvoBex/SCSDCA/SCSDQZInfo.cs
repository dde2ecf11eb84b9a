/*
 * A plain record of public string fields with no methods or validation; each field stays null
 * until a caller sets it.
 */
namespace NorvoBex.SCSDCA
{
    public class SCSDQZInfo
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
        /// <summary>
        /// Height and width are kept as text, so callers must parse them before numeric use.
        /// </summary>
        public string sealPicH;
        public string sealPicW;
    }
}
