using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;

namespace NorvoBex.WebControls
{
    /// <summary>
    /// Merges signature and seal data into a PDF, one merger per seal vendor, each rewriting the PDF in place:
    /// Combine hands the call to the merger of the given name (CombineWhithNewZALBEVANJinGe is the KingGrid one).
    /// </summary>
    public partial class PDFSignCombiner
    {
        /// <summary>
        /// Levels in the order of CABase.LogLevel.
        /// </summary>
        public enum LogLevel
        {
            Info,
            Warn,
            Debug,
            Error
        }

        // EDCCom is not safe to call from two threads at once.
        private static readonly object syncLock = new object();

        // The COM mergers, created once and reused.
        private object comInstance;
        private object comInstance2;

        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        private delegate int ZENVIRO_MergeSeal_API(string pdfPath, string signData);

        /// <summary>
        /// Merges signData into the PDF with the merger of that name (a method bool name(string, List&lt;string&gt;)
        /// of this class); false, with an error logged, for an unknown merger or one that fails.
        /// </summary>
        public bool Combine(string pdfPath, List<string> signData, string merger)
        {
            MethodInfo method = GetType().GetMethod(merger ?? "", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(string), typeof(List<string>) }, null);
            if (method == null || method.ReturnType != typeof(bool))
            {
                Log(LogLevel.Error, "unknown merger: " + merger);
                return false;
            }
            try
            {
                return (bool)method.Invoke(this, new object[] { pdfPath, signData });
            }
            catch (TargetInvocationException ex)
            {
                Log(LogLevel.Error, merger + ": " + ex.InnerException);
                return false;
            }
        }

        /// <summary>
        /// Writes the log line the way CABase.WriteLog does when nothing subscribes: through ComFunction.ShowLog.
        /// </summary>
        private void Log(LogLevel level, string message)
        {
            ComFunction.ShowLog((CABase.LogLevel)level, message);
        }

        /// <summary>
        /// The HWPostil control's command interface: the control itself on Windows (EpDocShowCtl.PDF116), its
        /// stand-in elsewhere.
        /// </summary>
        private static int InternalCmd(int controlId, int openId, string para1, string para2, StringBuilder para3)
        {
            return Environment.OSVersion.Platform == PlatformID.Win32NT
                ? Alvorio.ZTB.WebControls.EpDocShowCtl.PDF116.InternalCmd(controlId, openId, para1, para2, para3)
                : HWPostil.InternalCmd(controlId, openId, para1, para2, para3);
        }

        private static bool XS_API_MergeSignature(string srcPdf, string sealFile, int pageNo, string destPdf, int orgDocType)
        {
            return XSApi.XS_API_MergeSignature(srcPdf, sealFile, pageNo, destPdf, orgDocType);
        }

        private static int ZENVIRO_MergeSealByFileName(string pdfPath, string mode, string signData)
        {
            return ZenviroApi.MergeSealByFileName(pdfPath, mode, signData);
        }

        /// <summary>
        /// A native DLL's exports: loaded is 0 when the DLL cannot be loaded (as on a machine without kernel32).
        /// </summary>
        private class DllInvoke
        {
            [DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
            private static extern IntPtr LoadLibrary(string path);

            [DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
            private static extern IntPtr GetProcAddress(IntPtr lib, string name);

            private readonly IntPtr lib;
            public int loaded;

            public DllInvoke(string dllPath)
            {
                try
                {
                    lib = LoadLibrary(dllPath);
                }
                catch (Exception)
                {
                    lib = IntPtr.Zero;
                }
                loaded = lib == IntPtr.Zero ? 0 : 1;
            }

            /// <summary>
            /// The export as a delegate of the type, or null when the DLL has none of that name.
            /// </summary>
            public Delegate Invoke(string exportName, Type delegateType)
            {
                IntPtr address = GetProcAddress(lib, exportName);
                return address == IntPtr.Zero ? null : Marshal.GetDelegateForFunctionPointer(address, delegateType);
            }
        }
    }

    /// <summary>
    /// Prefixes of the merge log lines, by key.
    /// </summary>
    internal static class GlobalStringManager
    {
        public static string GetString(string key)
        {
            return key + ": ";
        }
    }
}
