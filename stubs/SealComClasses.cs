// Stand-ins for the seal components that the document control's plug-in classes create by CLSID: each reads
// the stand-in key's seals (its seal images, as electronic seals signed with its certificate) and answers in the
// layout its caller parses; and the client environment component that reads the key's disk serial number.
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace StandIns
{
    /// <summary>
    /// The seal checker (PDF124): the key's seals as one group named after the device.
    /// </summary>
    [Guid("E54E1E34-A185-449E-A4ED-EA7DC93E9E10")]
    public class SealChecker
    {
        /// <summary>
        /// "status#:names@" with names a JSON array of the seal names.
        /// </summary>
        public string CheckSignature()
        {
            return "0#:" + JsonConvert.SerializeObject(SealImages.All().Select(s => s.Item1)) + "@";
        }

        public string GetSealInfo(string names)
        {
            string time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            return JsonConvert.SerializeObject(JsonConvert.DeserializeObject<string[]>(names).Select(n => new { SEALNAME = n, SIGNTIME = time }));
        }

        public string GetSealCount()
        {
            return SealImages.All().Length.ToString();
        }

        public string CheckSignature_TwoPart(int index)
        {
            return index < SealImages.All().Length ? SoftKey.DeviceNumber : "";
        }

        public string GetSealId(string group, string name)
        {
            Tuple<string, string> seal = SealImages.All().FirstOrDefault(s => s.Item1 == name);
            return group == SoftKey.DeviceNumber && seal != null ? SealImages.SesSeal(seal.Item1, seal.Item2) : "";
        }
    }

    /// <summary>
    /// The BJCA seal reader (PDF138): ReadSealInfo gives "key##data@@@@@@@worthiness.CA-Team@@@", the data
    /// being the Base64 of the seal names; each seal's picture and name come back from ExportSignatureInfo4Json,
    /// its electronic seal from GetSealBase64 under the key's one group.
    /// </summary>
    [Guid("5EC2C90C-DE3F-4964-AA1B-876716655393")]
    public class BjcaSealReader
    {
        public string ReadSealInfo()
        {
            string names = Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(SealImages.All().Select(s => s.Item1))));
            return SoftKey.DeviceNumber + "##" + names + "@@@@@@@worthiness.CA-Team@@@";
        }

        public string ExportSignatureInfo4Json(string data)
        {
            string[] names = JsonConvert.DeserializeObject<string[]>(Encoding.UTF8.GetString(Convert.FromBase64String(data)));
            return JsonConvert.SerializeObject(SealImages.All().Where(s => names.Contains(s.Item1)).Select(s => new { Base64 = s.Item2, Response = s.Item1 }));
        }

        public string GetRGNumber()
        {
            return "1";
        }

        public string GetRGName(int index)
        {
            return SoftKey.DeviceNumber;
        }

        public string GetSealBase64(string group, string picture)
        {
            Tuple<string, string> seal = SealImages.All().FirstOrDefault(s => s.Item2 == picture);
            return group == SoftKey.DeviceNumber && seal != null ? SealImages.SesSeal(seal.Item1, seal.Item2) : "";
        }
    }

    /// <summary>
    /// The BJCA seal key (PDF140): its seals as "name##code@@@@@@@" entries, the code being the seal's
    /// position, and each seal's electronic seal by code.
    /// </summary>
    [Guid("0F3C477B-F6A5-47E3-AF2C-CDE3335AA879")]
    public class BjcaSealKey
    {
        public string GetBKNameAll()
        {
            return SoftKey.Present ? SoftKey.DeviceNumber : "";
        }

        public string GetSealNameAll()
        {
            return string.Concat(SealImages.All().Select((s, i) => s.Item1 + "##" + i + "@@@@@@@"));
        }

        public string ReadSealInfo(string code)
        {
            Tuple<string, string> seal = SealImages.All()[int.Parse(code)];
            return SealImages.SesSeal(seal.Item1, seal.Item2);
        }
    }

    /// <summary>
    /// The client environment component (PDF141): environment items and the key disk's serial number.
    /// </summary>
    [Guid("06a30784-cc2f-4761-8eca-c3e4582da430")]
    public class ClientEnvironment
    {
        public string GetEnvItem(string name)
        {
            return Environment.GetEnvironmentVariable(name) ?? "";
        }

        public string GetDiskDeviceSerialNumber()
        {
            return SoftKey.Present ? SoftKey.DeviceNumber : "";
        }
    }
}
