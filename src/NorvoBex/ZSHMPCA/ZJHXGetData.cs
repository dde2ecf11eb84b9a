/*
 * Four public string fields, each null until set, with no checks or methods.
 */
using System;

namespace NorvoBex.ZSHMPCA
{
    public class ZJHXGetData
    {
        public String appid;
        public String time;
        public String hashdata;
        public String uuid;
    }
}
