/*
 * Plain request holder with five public fields and no methods; reqData keeps a JSON array of
 * items.
 */
using System;
using Newtonsoft.Json.Linq;

namespace NorvoBex.ZSHMPCA
{
    public class ZJHXDecReq
    {
        public String appid;
        public String time;
        public String hashdata;
        public String type;
        public JArray reqData;
    }
}
