/*
 * Three nested plain holders: ZJHXEncryFunc pairs funcName with a ZJHXEncryparam, which in turn
 * carries a ZJHXcertdata.
 */
using System;

namespace NorvoBex.ZSHMPCA
{
    public class ZJHXEncryFunc
    {
        public String funcName;
        /// <summary>
        /// Null until assigned, so callers must set it before reading its fields.
        /// </summary>
        public ZJHXEncryparam param;
    }

    public class ZJHXEncryparam
    {
        public String appid;
        public String secret;
        public String certType;
        public String SignCert;
        public String EncCert;
        public String qrCodeType;
        public String key;
        /// <summary>
        /// Nothing here creates this object; it stays null unless set.
        /// </summary>
        public ZJHXcertdata certdata;
    }

    public class ZJHXcertdata
    {
        public String uniscid;
        public String commonName;
        public String issuerCn;
        public String finalDate;
        public String serialNumber;
        public String givenName;
        public String startDate;
        public String zch;
    }

}
