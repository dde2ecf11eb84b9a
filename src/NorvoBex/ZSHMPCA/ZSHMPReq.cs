/*
 * Six public string fields with no logic; reqdata is a single string rather than a JSON array.
 */
using System;

namespace NorvoBex.ZSHMPCA
{
    public class ZSHMPReq
    {
        public String appid;
        public String time;
        public String hashdata;
        public String type;
        public String reqdata;
        public String certSn;
    }
}
