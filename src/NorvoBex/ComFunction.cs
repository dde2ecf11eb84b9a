using NorvoBex.TBFile;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Management;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace NorvoBex
{
    /// <summary>
    /// Helpers shared by WelveLio, the CA adapters and the web controls: logging, hashing, HTTP posting,
    /// certificate crypto, machine identity, local files and COM type lookup.
    /// </summary>
    public static class ComFunction
    {
        #region 日志
        private static readonly object logLock = new object();

        public static void ShowLog(string msg)
        {
            ShowLog(CABase.LogLevel.Info, msg);
        }

        /// <summary>
        /// Writes the line to Trace and appends it to log\yyyyMMdd.log under the application folder; a log
        /// file that cannot be written still leaves the Trace line.
        /// </summary>
        public static void ShowLog(CABase.LogLevel level, string msg)
        {
            string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " [" + level + "] " + msg;
            Trace.WriteLine(line);
            lock (logLock)
            {
                try
                {
                    string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log");
                    Directory.CreateDirectory(dir);
                    File.AppendAllText(Path.Combine(dir, DateTime.Now.ToString("yyyyMMdd") + ".log"), line + Environment.NewLine, Encoding.UTF8);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("log file: " + ex.Message);
                }
            }
        }
        #endregion

        #region 摘要
        public static string HashString(string text)
        {
            return HashString(text, Encoding.UTF8, WelveLioType.EpCreateTBFileHashMode.MD5);
        }

        /// <summary>
        /// Digest of the text's bytes in the given encoding, as upper-case hex.
        /// </summary>
        public static string HashString(string text, Encoding enc, WelveLioType.EpCreateTBFileHashMode mode)
        {
            return HashBytes(enc.GetBytes(text), mode);
        }

        internal static string HashBytes(byte[] data, WelveLioType.EpCreateTBFileHashMode mode)
        {
            using (HashAlgorithm hash = CreateHash(mode))
            {
                return ToHex(hash.ComputeHash(data));
            }
        }

        /// <summary>
        /// SHA-1 of the file's contents, as upper-case hex.
        /// </summary>
        public static string GetSHA1Hash(string path)
        {
            using (HashAlgorithm hash = CreateHash(WelveLioType.EpCreateTBFileHashMode.SHA1))
            using (FileStream fs = File.OpenRead(path))
            {
                return ToHex(hash.ComputeHash(fs));
            }
        }

        private static HashAlgorithm CreateHash(WelveLioType.EpCreateTBFileHashMode mode)
        {
            return mode == WelveLioType.EpCreateTBFileHashMode.SHA1 ? (HashAlgorithm)SHA1.Create() : MD5.Create();
        }

        internal static string ToHex(byte[] data)
        {
            return BitConverter.ToString(data).Replace("-", "");
        }
        #endregion

        #region 网络
        /// <summary>
        /// Unix time in seconds.
        /// </summary>
        public static long GetUTCTime()
        {
            return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
        }

        /// <summary>
        /// POSTs the form-encoded body; RtnContent is the reply as UTF-8 text, or "error" when the request fails.
        /// </summary>
        public static RtnMsg PostMsg(string url, byte[] body)
        {
            try
            {
                using (WebClient client = new WebClient())
                {
                    client.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                    RtnMsg msg = RtnMsg.Good;
                    msg.RtnContent = Encoding.UTF8.GetString(client.UploadData(url, "POST", body));
                    return msg;
                }
            }
            catch (Exception ex)
            {
                ShowLog(CABase.LogLevel.Error, "PostMsg " + url + ": " + ex.Message);
                return RtnMsg.Error(ErrorCodes.GeneralFailure, "error");
            }
        }
        #endregion

        #region 证书加解密
        /// <summary>
        /// Decrypts a Base64 cipher made with 3DES under an 8-character key (K1 = K2 = K3, which is single
        /// DES), ECB with PKCS#7 padding, to UTF-8 text.
        /// </summary>
        public static string Decrypt3DES(string cipher, string key8)
        {
            using (DES des = DES.Create())
            {
                des.Key = Encoding.UTF8.GetBytes(key8);
                des.Mode = CipherMode.ECB;
                des.Padding = PaddingMode.PKCS7;
                byte[] data = Convert.FromBase64String(cipher);
                return Encoding.UTF8.GetString(des.CreateDecryptor().TransformFinalBlock(data, 0, data.Length));
            }
        }

        /// <summary>
        /// Verifies an RSA PKCS#1 v1.5 signature over data with the certificate's public key and the named
        /// digest; IsGood holds the result.
        /// </summary>
        public static RtnMsg VerifySignature(byte[] cert, byte[] data, byte[] sig, string alg)
        {
            try
            {
                RSACryptoServiceProvider rsa = (RSACryptoServiceProvider)new X509Certificate2(cert).PublicKey.Key;
                if (rsa.VerifyData(data, alg, sig))
                {
                    return RtnMsg.Good;
                }
                return RtnMsg.Error(ErrorCodes.GeneralFailure, "signature does not verify");
            }
            catch (Exception ex)
            {
                return RtnMsg.Error(ErrorCodes.GeneralFailure, ex.Message);
            }
        }

        /// <summary>
        /// Encrypts data to the public key of the certificate file's bytes (RSA PKCS#1 v1.5); the Base64
        /// cipher is in RtnContent.
        /// </summary>
        public static RtnMsg EncryptToCert(byte[] certFileBytes, byte[] data)
        {
            try
            {
                RSACryptoServiceProvider rsa = (RSACryptoServiceProvider)new X509Certificate2(certFileBytes).PublicKey.Key;
                RtnMsg msg = RtnMsg.Good;
                msg.RtnContent = Convert.ToBase64String(rsa.Encrypt(data, false));
                return msg;
            }
            catch (Exception ex)
            {
                return RtnMsg.Error(ErrorCodes.GeneralFailure, ex.Message);
            }
        }
        #endregion

        #region 机器信息
        /// <summary>
        /// One WMI property of every instance of the class; where WMI is missing (Mono), null.
        /// </summary>
        internal static List<string> Wmi(string wmiClass, string property)
        {
            try
            {
                List<string> values = new List<string>();
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT " + property + " FROM " + wmiClass))
                {
                    foreach (ManagementBaseObject mo in searcher.Get())
                    {
                        object value = mo[property];
                        if (value != null && value.ToString().Trim() != "")
                        {
                            values.Add(value.ToString().Trim());
                        }
                    }
                }
                return values;
            }
            catch (Exception)
            {
                return null;
            }
        }

        internal static string ReadSys(string path)
        {
            try
            {
                return File.Exists(path) ? File.ReadAllText(path).Trim() : "";
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Serial numbers of the physical disks (Win32_DiskDrive, else /sys/block/*/device/serial).
        /// </summary>
        private static List<string> DiskSerials()
        {
            List<string> serials = Wmi("Win32_DiskDrive", "SerialNumber");
            if (serials != null)
            {
                return serials;
            }
            serials = new List<string>();
            if (Directory.Exists("/sys/block"))
            {
                foreach (string disk in Directory.GetDirectories("/sys/block").OrderBy(d => d))
                {
                    string serial = ReadSys(Path.Combine(disk, "device/serial"));
                    if (serial == "")
                    {
                        serial = ReadSys(Path.Combine(disk, "serial"));
                    }
                    if (serial != "")
                    {
                        serials.Add(serial);
                    }
                }
            }
            return serials;
        }

        /// <summary>
        /// Processor ids (Win32_Processor.ProcessorId, else the CPUID signature built from /proc/cpuinfo's
        /// family, model and stepping, one per physical package).
        /// </summary>
        private static List<string> CpuIds()
        {
            List<string> ids = Wmi("Win32_Processor", "ProcessorId");
            if (ids != null)
            {
                return ids;
            }
            ids = new List<string>();
            HashSet<string> packages = new HashSet<string>();
            string cpuinfo = ReadSys("/proc/cpuinfo");
            foreach (string block in cpuinfo.Split(new[] { "\n\n" }, StringSplitOptions.RemoveEmptyEntries))
            {
                Dictionary<string, string> f = new Dictionary<string, string>();
                foreach (string line in block.Split('\n'))
                {
                    int i = line.IndexOf(':');
                    if (i > 0)
                    {
                        f[line.Substring(0, i).Trim()] = line.Substring(i + 1).Trim();
                    }
                }
                int family, model, stepping;
                if (!f.ContainsKey("cpu family") || !int.TryParse(f["cpu family"], out family) || !int.TryParse(f["model"], out model) || !int.TryParse(f["stepping"], out stepping))
                {
                    continue;
                }
                int extFamily = family > 15 ? family - 15 : 0;
                int signature = (extFamily << 20) | ((model >> 4) << 16) | ((family - extFamily) << 8) | ((model & 15) << 4) | stepping;
                if (packages.Add(f.ContainsKey("physical id") ? f["physical id"] : "0"))
                {
                    ids.Add(signature.ToString("X8"));
                }
            }
            return ids;
        }

        /// <summary>
        /// Network adapters that are up and have a hardware address, those with a gateway first.
        /// </summary>
        private static List<NetworkInterface> Adapters()
        {
            return NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback && n.GetPhysicalAddress().GetAddressBytes().Length > 0)
                .OrderBy(n => n.GetIPProperties().GatewayAddresses.Count > 0 ? 0 : 1)
                .ToList();
        }

        private static string FormatMac(NetworkInterface n, string separator)
        {
            return string.Join(separator, n.GetPhysicalAddress().GetAddressBytes().Select(b => b.ToString("X2")));
        }

        private static IEnumerable<string> IPv4(NetworkInterface n)
        {
            return n.GetIPProperties().UnicastAddresses.Where(a => a.Address.AddressFamily == AddressFamily.InterNetwork).Select(a => a.Address.ToString());
        }

        //获得当前操作系统所在硬盘id
        public static string GetHardDiskID()
        {
            return DiskSerials().FirstOrDefault() ?? "";
        }

        public static string GetiWeboaHardDeskID4WMI()
        {
            return GetHardDiskID();
        }

        public static string GetiWeboaHDAll()
        {
            return string.Join(",", DiskSerials());
        }

        public static string GetiWeboaCPUID()
        {
            return CpuIds().FirstOrDefault() ?? "";
        }

        public static string GetiWeboaCPUIDAll()
        {
            return string.Join(",", CpuIds());
        }

        public static string GetiWeboaMotherBoardSerialNumber()
        {
            List<string> serials = Wmi("Win32_BaseBoard", "SerialNumber");
            return serials != null ? serials.FirstOrDefault() ?? "" : ReadSys("/sys/class/dmi/id/board_serial");
        }

        /// <summary>
        /// 客户端提取当前机器都有哪些ip: the IPv4 addresses of every adapter that is up, comma-separated.
        /// </summary>
        public static string GetHostName()
        {
            return string.Join(",", Adapters().SelectMany(IPv4).Distinct());
        }

        /// <summary>
        /// The IPv4 address of the adapter that carries the default route (else the first one that is up).
        /// </summary>
        public static string GetActiveIp()
        {
            return Adapters().SelectMany(IPv4).FirstOrDefault() ?? "";
        }

        public static string GetiWebOAIp()
        {
            return GetActiveIp();
        }

        /// <summary>
        /// MAC address of the active adapter, its bytes in hex joined by mode (e.g. "-" or ":").
        /// </summary>
        public static string GetMac(string mode)
        {
            NetworkInterface n = Adapters().FirstOrDefault();
            return n == null ? "" : FormatMac(n, mode ?? "");
        }

        public static string GetiWebOAMac(string mode)
        {
            return GetMac(mode);
        }

        /// <summary>
        /// MAC addresses of every adapter that is up, "-"-separated bytes, comma-separated adapters.
        /// </summary>
        public static string GetiWebOAMacExt()
        {
            return string.Join(",", Adapters().Select(n => FormatMac(n, "-")));
        }

        /// <summary>
        /// Version of the key device's driver, as the device reports it ("" with no key).
        /// </summary>
        public static string GetDriverVersion(string DQCode)
        {
            return StandIns.SoftKey.DriverVersion;
        }
        #endregion

        #region 印章设计器与Key
        // The seal designer is the key driver's component; the key-presence check asks the key device.
        public static string GetEpSealData(int AreaType, string lic)
        {
            return StandIns.SealDesigner.GetEpSealData(AreaType, lic);
        }

        public static string MakeSeal(int AreaType, string imgdata, string lic)
        {
            return StandIns.SealDesigner.MakeSeal(AreaType, imgdata, lic);
        }

        public static string ModSeal(int AreaType, string imgdata, string lic)
        {
            return StandIns.SealDesigner.ModSeal(AreaType, imgdata, lic);
        }

        public static string MakeNewSeal(string UserInfo, string SealInfo, string Lic)
        {
            return StandIns.SealDesigner.MakeNewSeal(UserInfo, SealInfo, Lic);
        }

        public static string IsUKIn()
        {
            return StandIns.SoftKey.Present ? "true" : "false";
        }
        #endregion

        #region 文件
        public static string IsFileExists(string fileName)
        {
            return File.Exists(fileName) ? "true" : "false";
        }

        public static string DeleteFile(string fileName)
        {
            try
            {
                if (!File.Exists(fileName))
                {
                    return "false";
                }
                File.Delete(fileName);
                return "true";
            }
            catch (Exception ex)
            {
                ShowLog(CABase.LogLevel.Error, "DeleteFile " + fileName + ": " + ex.Message);
                return "false";
            }
        }

        /// <summary>
        /// Writes the Base64 ASN.1 seal to the file as bytes.
        /// </summary>
        public static string WriteFile(string fileName, string strAsnSeal)
        {
            try
            {
                File.WriteAllBytes(fileName, Convert.FromBase64String(strAsnSeal));
                return "true";
            }
            catch (Exception ex)
            {
                ShowLog(CABase.LogLevel.Error, "WriteFile " + fileName + ": " + ex.Message);
                return "false";
            }
        }
        #endregion

        #region COM
        private static bool OnWindows
        {
            get { return Environment.OSVersion.Platform == PlatformID.Win32NT; }
        }

        /// <summary>
        /// Type.GetTypeFromCLSID on Windows; elsewhere the stand-in class that carries the CLSID in [Guid],
        /// or COMException 0x80040154 (class not registered).
        /// </summary>
        public static Type GetTypeFromCLSID(Guid clsid)
        {
            if (OnWindows)
            {
                return Type.GetTypeFromCLSID(clsid);
            }
            Type type = StandInClasses().FirstOrDefault(t => t.IsDefined(typeof(GuidAttribute), false) && new Guid(((GuidAttribute)t.GetCustomAttributes(typeof(GuidAttribute), false)[0]).Value) == clsid);
            if (type == null)
            {
                throw new COMException("Class not registered: {" + clsid + "}", unchecked((int)0x80040154));
            }
            return type;
        }

        /// <summary>
        /// Type.GetTypeFromProgID on Windows; elsewhere the stand-in class that carries the ProgID in
        /// [ProgId], or null.
        /// </summary>
        public static Type GetTypeFromProgID(string progID)
        {
            if (OnWindows)
            {
                return Type.GetTypeFromProgID(progID);
            }
            return StandInClasses().FirstOrDefault(t => t.IsDefined(typeof(ProgIdAttribute), false) && string.Equals(((ProgIdAttribute)t.GetCustomAttributes(typeof(ProgIdAttribute), false)[0]).Value, progID, StringComparison.OrdinalIgnoreCase));
        }

        private static IEnumerable<Type> StandInClasses()
        {
            foreach (AssemblyName name in typeof(ComFunction).Assembly.GetReferencedAssemblies())
            {
                Type[] types;
                try
                {
                    types = Assembly.Load(name).GetTypes();
                }
                catch (Exception)
                {
                    continue;
                }
                foreach (Type t in types)
                {
                    if (t.IsClass && !t.IsAbstract)
                    {
                        yield return t;
                    }
                }
            }
        }
        #endregion
    }
}
