/*
 * Defines reqData, a holder of two strings, and ZJHXSignReq, whose reqData field holds one
 * instance of it.
 */
using System;

namespace NorvoBex.ZSHMPCA
{
    public class reqData 
    {
        public String hashData;
        public String toBeSign;
    }
    public class ZJHXSignReq
    {
        public String appid;
        public String time;
        public String hashdata;
        public String type;
        public String certSn;
        public reqData reqData;
    }
}
