/*
 * Exposes a certificate and seal device to the CaProviderBase framework by driving a late-bound
 * COM object through reflection, plus one native call into getcertinfo.dll for a certificate
 * field. CAInit, CheckUserPin or GetDeviceNum creates the COM object, and OpenCertificate then
 * stores a handle string in certHandle. The certificate queries and the signing, encryption and
 * decryption methods pass that handle back to the COM object. The signing certificate's hex text
 * is fetched once and cached in signCertHex for GetCertUnitName and GetCertConext, and isOpened
 * lets SignData and GetDecryptSK open the device only on first use. Failures are logged and
 * returned as empty strings or status codes instead of being thrown.
 */
using Newtonsoft.Json.Linq;
using EpSignature.epsignature.asn1.check;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Bootstrap;
using CaAbstractions;
using NorvoBex;
using ResourceStrings;

namespace SealCertificate
{
  /// <summary>
  /// Every member name passed to InvokeMember and every log text comes from StringLookup, so the
  /// COM interface used here is defined by those looked-up strings together with the argument
  /// arrays built below.
  /// </summary>
  internal class CertificateSealProvider : CaProviderBase
  {
    /// <summary>
    /// Set to two empty strings in the constructor; GetProgID hands out this same array instance,
    /// so callers see one shared array rather than a copy.
    /// </summary>
    private string[] progIds;
    /// <summary>
    /// Handle text returned by the COM object's open call, or by the PIN call in CheckUserPin; it
    /// is passed back as the first argument of most later COM calls.
    /// </summary>
    private string certHandle = "";
    /// <summary>
    /// True once the device has been opened by SignData, GetDecryptSK or CheckUserPin. Only CAInit
    /// resets it to false.
    /// </summary>
    private bool isOpened;
    /// <summary>
    /// Late-bound COM instance created from a CLSID string. Every method dereferences it, so a call
    /// made before CAInit, or after CAClose, throws and ends in that method's catch block.
    /// </summary>
    private object certObject;
    /// <summary>
    /// Lazily filled by GetCertUnitName or GetCertConext using (certHandle, 0). It stays cached,
    /// even if certHandle changes, until CAInit clears it.
    /// </summary>
    private string signCertHex = "";
    /// <summary>
    /// Works only as a per-call flag: CertInit, CheckUserPin and GetDeviceNum set it to true, while
    /// SignData and GetDecryptSK set it to false just before OpenCertificate reads it.
    /// </summary>
    private bool needDeviceCheck = true;

    /// <summary>
    /// Native lookup used in two passes by GetCertUnitName: a call with a null buffer reports the
    /// needed size through length, then a second call fills the buffer. A return value of 0 is
    /// treated as success.
    /// </summary>
    [DllImport("getcertinfo.dll", EntryPoint = "GetStrCertInfo")] public static extern short GetStrCertInfo(
      string certData,
      short infoType,
      byte[] buffer,
      ref uint length,
      int flags);

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override int CAType() => 207;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override string[] GetProgID() => progIds;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override int CAInit(int flags)
    {
      try
      {
        // Resolves the COM type from a looked-up CLSID and creates it. If the class is not
        // registered, the exception is logged and 0 is returned.
        this.certObject = Activator.CreateInstance(NorvoBex.ComFunction.GetTypeFromCLSID(new Guid(StringLookup.GetString(2233650))));
        // Opening state, the handle and the cached signing certificate are all cleared, so nothing
        // from a previous session carries over to the new COM instance.
        this.isOpened = false;
        this.certHandle = "";
        this.signCertHex = "";
        return 1;
      }
      catch (Exception ex)
      {
        this.WriteLog(CABase.LogLevel.Error, StringLookup.GetString(2233726) + ex.Message + Environment.NewLine + StringLookup.GetString(2233758) + ex.StackTrace);
        return 0;
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void CAClose() => certObject = null;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override int CertInit(int certIndex, string option1, string option2)
    {
      try
      {
        needDeviceCheck = true;
        // Opens with the device check and certificate type 2, the same arguments used by
        // GetSealInfo, CheckUserPin and GetDeviceNum; certIndex and both options are not used.
        return OpenCertificate(needDeviceCheck, 2) ? 1 : 0;
      }
      catch (Exception ex)
      {
        WriteLog(CABase.LogLevel.Error, StringLookup.GetString(2233786) + ex.Message + Environment.NewLine + StringLookup.GetString(2233758) + ex.StackTrace);
        return 0;
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private bool OpenCertificate(bool verifyDevice, int certType)
    {
      // Starts at -1 so that, with verifyDevice true, the handle is requested only after the
      // device-check call itself returned 0.
      var status = -1;
      if (verifyDevice)
        status = Convert.ToUInt16(certObject.GetType().InvokeMember(StringLookup.GetString(2233818), BindingFlags.InvokeMethod, null, certObject, new object[0]));
      if (!verifyDevice || (verifyDevice && status == 0))
      {
        // Passes 0 and certType; callers use 2 when checking the device and 0 for the lazy open
        // before signing or decrypting.
        certHandle = certObject.GetType().InvokeMember(StringLookup.GetString(2233848), BindingFlags.InvokeMethod, null, certObject, new object[2]
        {
          0,
          certType
        }).ToString();
        // The same parameterless status member is queried after the open here, after signing in
        // SignData and after the PIN call in CheckUserPin; 0 counts as success every time.
        status = Convert.ToUInt16(certObject.GetType().InvokeMember(StringLookup.GetString(2233876), BindingFlags.InvokeMethod, null, certObject, new object[0]));
        if (status == 0)
          return true;
      }
      return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override string GetSealInfo(string sealParam)
    {
      try
      {
        // Always reopens with the device check, so each call replaces certHandle, but it leaves
        // isOpened unchanged.
        if (!OpenCertificate(true, 2))
        {
          WriteLog(CABase.LogLevel.Debug, StringLookup.GetString(2233914));
          return "";
        }

        var jarray = new JArray();
        // The result is a '|'-separated list whose entries must look like "a:b"; only the part
        // before the colon is used afterwards.
        var input = certObject.GetType().InvokeMember(StringLookup.GetString(2233942), BindingFlags.InvokeMethod, null, certObject, new object[1]
        {
          ""
        }).ToString();

        if (string.IsNullOrEmpty(input))
        {
          WriteLog(CABase.LogLevel.Debug, StringLookup.GetString(2233984));
          return "";
        }

        // Each entry turns into one JSON object, and the order of the objects follows the order of
        // the entries.
        var strArray1 = input.Split('|');
        for (var index = 0; index < strArray1.Length; index++)
        {
          var strArray2 = strArray1[index].Split(':');
          // An entry with no colon, or with more than one, is logged and skipped. Its index is
          // still used up, so the "index" values in the output can have gaps.
          if (strArray2.Length == 2)
          {
            // The seal data comes back as text, and the looked-up pattern pulls out tokens that
            // are each parsed as one hexadecimal byte. A token above FF makes byte.Parse throw,
            // which ends the whole call with "".
            var matchCollection = Regex.Matches(certObject.GetType().InvokeMember(StringLookup.GetString(2234024), BindingFlags.InvokeMethod, null, certObject, new object[2]
            {
              strArray2[0],
              ""
            }).ToString().ToString(), StringLookup.GetString(2234070));
            var numArray = new byte[matchCollection.Count];
            for (var index1 = 0; index1 < matchCollection.Count; ++index1)
              numArray[index1] = byte.Parse(matchCollection[index1].Value, System.Globalization.NumberStyles.HexNumber);
            var base64String = Convert.ToBase64String(numArray);
            // parseSeal takes the seal bytes as Base64 and returns JSON. If a key read below is
            // missing, the indexer returns null, .ToString() throws, and the method returns "" and
            // drops every entry built so far.
            var jobject = JObject.Parse(new EpStampCheckApiUtil().parseSeal(base64String));
            var jobject1 = new JObject();
            jobject1.Add(StringLookup.GetString(982006), index.ToString());
            jobject1.Add(StringLookup.GetString(982020), jobject[StringLookup.GetString(982020)].ToString());
            jobject1.Add(StringLookup.GetString(982040), jobject[StringLookup.GetString(982040)].ToString());
            jobject1.Add(StringLookup.GetString(982058), "");
            jobject1.Add(StringLookup.GetString(982078), "");
            jobject1.Add(StringLookup.GetString(982118), "");
            // GetCertConext and GetCertUnitName run again for each seal, but signCertHex is
            // cached, so only the native GetStrCertInfo lookup repeats.
            jobject1.Add(StringLookup.GetString(982144), GetCertConext());
            jobject1.Add(StringLookup.GetString(982164), "");
            jobject1.Add(StringLookup.GetString(982190), "");
            jobject1.Add(StringLookup.GetString(982240), GetCertUnitName());
            // Turns millimetres into pixels at 96 DPI: 40 mm gives 40*96/25.4 = 151.18, and
            // Convert.ToInt32 rounds this to 151 (it rounds to even at exactly .5).
            jobject1.Add(StringLookup.GetString(982260), Convert.ToInt32(Convert.ToInt32(jobject[StringLookup.GetString(2234096)]) * 96 / 25.4).ToString());
            jobject1.Add(StringLookup.GetString(982280), Convert.ToInt32(Convert.ToInt32(jobject[StringLookup.GetString(2234120)]) * 96 / 25.4).ToString());
            // Unlike the reads above, the ?. operators here let a missing size key log an empty
            // value instead of throwing.
            WriteLog(CABase.LogLevel.Debug, StringLookup.GetString(2234142) + jobject[StringLookup.GetString(2234120)]?.ToString() + StringLookup.GetString(2234172) + jobject[StringLookup.GetString(2234096)]?.ToString());
            jarray.Add(jobject1);
          }
          else
            WriteLog(CABase.LogLevel.Debug, StringLookup.GetString(2234184) + strArray1[index].ToString());
        }
        // If every entry was skipped, this returns "[]" rather than "".
        return jarray.ToString();
      }
      catch (Exception ex)
      {
        WriteLog(CABase.LogLevel.Error, StringLookup.GetString(2234214) + ex.Message + Environment.NewLine + StringLookup.GetString(2234248) + ex.StackTrace);
        return "";
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override string GetCertSN()
    {
      try
      {
        // GetCertSN, GetCertDN and GetCertValidDate call the same member with (certHandle, 0, n)
        // and differ only in n (1, 3 or 5); they depend on a handle opened earlier.
        return certObject.GetType().InvokeMember(StringLookup.GetString(2234284), BindingFlags.InvokeMethod, null, certObject, new object[3]
        {
          certHandle,
          0,
          1
        }).ToString();
      }
      catch (Exception ex)
      {
        WriteLog(CABase.LogLevel.Error, StringLookup.GetString(2234336) + ex.Message + Environment.NewLine + StringLookup.GetString(2233758) + ex.StackTrace);
        return "";
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override string GetCertUnitName()
    {
      try
      {
        byte[] buffer = null;
        uint length = 0;
        short infoType = 20;
        if (string.IsNullOrEmpty(signCertHex))
          signCertHex = certObject.GetType().InvokeMember(StringLookup.GetString(2234372), BindingFlags.InvokeMethod, null, certObject, new object[2]
          {
            certHandle,
            0
          }).ToString();
        var flags = 1;
        // First pass: with a null buffer, only length is filled in. A nonzero result means the
        // field cannot be read, and "" is returned.
        var result = GetStrCertInfo(signCertHex, infoType, buffer, ref length, flags);
        if (result != 0)
          return "";
        // Second pass into a buffer of the reported size. The copy then uses length as updated by
        // this call, which must not be more than the buffer size or the indexing throws.
        buffer = new byte[length];
        result = GetStrCertInfo(signCertHex, infoType, buffer, ref length, flags);
        var destinationArray = new byte[length];
        for (var index = 0; index < length; ++index)
          destinationArray[index] = buffer[index];
        return Encoding.Default.GetString(destinationArray).Trim();
      }
      catch (Exception ex)
      {
        WriteLog(CABase.LogLevel.Error, StringLookup.GetString(2234416) + ex.Message + Environment.NewLine + StringLookup.GetString(2233758) + ex.StackTrace);
        return "";
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override string GetCertValidDate()
    {
      try
      {
        return certObject.GetType().InvokeMember(StringLookup.GetString(2234284), BindingFlags.InvokeMethod, null, certObject, new object[3]
        {
          certHandle,
          0,
          5
        }).ToString();
      }
      catch (Exception ex)
      {
        WriteLog(CABase.LogLevel.Error, StringLookup.GetString(2234454) + ex.Message + Environment.NewLine + StringLookup.GetString(2233758) + ex.StackTrace);
        return "";
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override string GetCertDN(string format)
    {
      try
      {
        return certObject.GetType().InvokeMember(StringLookup.GetString(2234284), BindingFlags.InvokeMethod, null, certObject, new object[3]
        {
          certHandle,
          0,
          3
        }).ToString();
      }
      catch (Exception ex)
      {
        WriteLog(CABase.LogLevel.Error, StringLookup.GetString(2234494) + ex.Message + Environment.NewLine + StringLookup.GetString(2233758) + ex.StackTrace);
        return "";
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override string GetCertConext()
    {
      try
      {
        if (string.IsNullOrEmpty(signCertHex))
          signCertHex = certObject.GetType().InvokeMember(StringLookup.GetString(2234372), BindingFlags.InvokeMethod, null, certObject, new object[2]
          {
            certHandle,
            0
          }).ToString();
        // Converts the cached hex certificate to raw bytes and returns them as Base64.
        return Convert.ToBase64String(HexToBytes(signCertHex));
      }
      catch (Exception ex)
      {
        WriteLog(CABase.LogLevel.Error, StringLookup.GetString(2234534) + ex.Message + Environment.NewLine + StringLookup.GetString(2233758) + ex.StackTrace);
        return "";
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private byte[] HexToBytes(string hex)
    {
      hex = hex.Replace(StringLookup.GetString(82242), "");
      if (hex.Length % 2 != 0)
        hex += StringLookup.GetString(82242);
      var numArray = new byte[hex.Length / 2];
      for (var index = 0; index < numArray.Length; ++index)
        numArray[index] = Convert.ToByte(hex.Substring(index * 2, 2), 16);
      return numArray;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override string SignData(string data, short signType)
    {
      try
      {
        // Clearing the flag makes the lazy open skip the device check and use certificate type 0.
        this.needDeviceCheck = false;
        if (!this.isOpened)
        {
          if (!OpenCertificate(this.needDeviceCheck, 0))
            return "";
          this.isOpened = true;
        }
        // The length passed to the COM call comes from GetTextLength, not from data.Length.
        var dataLength = GetTextLength(data);
        var input = this.certObject.GetType().InvokeMember(StringLookup.GetString(2234576), BindingFlags.InvokeMethod, null, this.certObject, new object[4]
        {
          this.certHandle,
          data,
          dataLength,
          0
        }).ToString();
        // The signature text is returned only when the status query after signing reports 0; in
        // every other case the caller gets "".
        return Convert.ToUInt16(this.certObject.GetType().InvokeMember(StringLookup.GetString(2233876), BindingFlags.InvokeMethod, null, this.certObject, new object[0])) != 0 ? "" : input;
      }
      catch (Exception ex)
      {
        // The log entry contains the full data being signed.
        this.WriteLog(CABase.LogLevel.Error, StringLookup.GetString(2234616) + ex.Message + Environment.NewLine + StringLookup.GetString(2233758) + ex.StackTrace + StringLookup.GetString(212438) + data);
        return "";
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private int GetTextLength(string text)
    {
      var regex = new Regex(StringLookup.GetString(2234642));
      return regex.Replace(text, StringLookup.GetString(445204)).Length;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override string DataVerify(
      string data,
      string certificate,
      string signedData,
      short hashType,
      string extra,
      short option1,
      short option2)
    {
      try
      {
        // The Base64 certificate is turned into uppercase-or-lowercase hex by BytesToHex and then
        // converted by the COM object using option 7; invalid Base64 throws and leads to the error
        // result.
        var input = BytesToHex(Convert.FromBase64String(certificate));
        // The data length argument is the byte count in the system default code page, not the
        // number of characters.
        var bytes = Encoding.Default.GetBytes(data);
        input = certObject.GetType().InvokeMember(StringLookup.GetString(2234664), BindingFlags.InvokeMethod, null, certObject, new object[2]
        {
          input,
          7
        }).ToString();
        // The COM result is compared to one looked-up string and mapped to one of two looked-up
        // strings; hashType, extra and both options are not used.
        return Convert.ToString(certObject.GetType().InvokeMember(StringLookup.GetString(2234716), BindingFlags.InvokeMethod, null, certObject, new object[8]
        {
          0,
          input,
          input.Length,
          signedData,
          signedData.Length,
          data,
          bytes.Length,
          0
        }).ToString()) == StringLookup.GetString(69870) ? StringLookup.GetString(11324) : StringLookup.GetString(69870);
      }
      catch (Exception ex)
      {
        WriteLog(CABase.LogLevel.Error, StringLookup.GetString(2234762) + ex.Message + Environment.NewLine + StringLookup.GetString(2233758) + ex.StackTrace + StringLookup.GetString(212560) + data + StringLookup.GetString(212574) + certificate + StringLookup.GetString(212596) + signedData);
        // When an exception occurs, the result is the same string returned when the COM result
        // does not match; the log entry contains the data, the certificate and the signature.
        return StringLookup.GetString(69870);
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override string DataVerifyOnServer(string data, string certificate, string signedData)
    {
      try
      {
        // Returns a constant looked-up string without calling the COM object or reading the
        // arguments.
        return StringLookup.GetString(69870);
      }
      catch (Exception ex)
      {
        WriteLog(CABase.LogLevel.Error, StringLookup.GetString(2234788) + ex.Message + Environment.NewLine + StringLookup.GetString(2234820) + ex.StackTrace);
        return StringLookup.GetString(11324);
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override string GetCertEncrypt()
    {
      try
      {
        // Unlike the signing certificate, the encryption certificate fetched with selector 1 is
        // not cached and is requested again on every call.
        var encryptCertHex = certObject.GetType().InvokeMember(StringLookup.GetString(2234372), BindingFlags.InvokeMethod, null, certObject, new object[2]
        {
          certHandle,
          1
        }).ToString();
        return Convert.ToBase64String(HexToBytes(encryptCertHex));
      }
      catch (Exception ex)
      {
        WriteLog(CABase.LogLevel.Error, StringLookup.GetString(2234850) + ex.Message + Environment.NewLine + StringLookup.GetString(2233758) + ex.StackTrace);
        return "";
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override string GetEncryptSK(string sessionKey, string certPath)
    {
      var sessionKeyLength = -1;
      var certLength = -1;
      var input = "";
      string encryptSk;
      if (File.Exists(certPath))
      {
        ShowLog(StringLookup.GetString(2234892));
        // ReadAllText runs outside the try block, so a read failure reaches the caller instead of
        // producing "". Four looked-up strings are removed before the remaining text is decoded as
        // Base64.
        var certBase64 = File.ReadAllText(certPath).Replace(StringLookup.GetString(84280), "").Replace(StringLookup.GetString(84338), "");
        certBase64 = certBase64.Replace(StringLookup.GetString(81686), "");
        certBase64 = certBase64.Replace(StringLookup.GetString(81692), "");
        try
        {
          input = BytesToHex(Convert.FromBase64String(certBase64));
          sessionKeyLength = GetTextLength(sessionKey);
          input = certObject.GetType().InvokeMember(StringLookup.GetString(2234664), BindingFlags.InvokeMethod, null, certObject, new object[2]
          {
            input,
            7
          }).ToString();
          certLength = GetTextLength(input);
          // For a certificate from a file, the first argument is a fixed looked-up string rather
          // than certHandle, so no opened device handle is required.
          encryptSk = certObject.GetType().InvokeMember(StringLookup.GetString(2234924), BindingFlags.InvokeMethod, null, certObject, new object[6]
          {
            StringLookup.GetString(69870),
            input,
            certLength,
            sessionKey,
            sessionKeyLength,
            0
          }).ToString();
        }
        catch (Exception ex)
        {
          WriteLog(CABase.LogLevel.Error, StringLookup.GetString(2234964) + ex.Message + Environment.NewLine + StringLookup.GetString(2233758) + ex.StackTrace);
          encryptSk = "";
        }
      }
      else
      {
        ShowLog(StringLookup.GetString(2234998));
        try
        {
          sessionKeyLength = GetTextLength(sessionKey);
          // Fetches the device certificate with (certHandle, 1, 7). This branch depends on a
          // handle opened by an earlier call, because nothing is opened here.
          input = certObject.GetType().InvokeMember(StringLookup.GetString(2234284), BindingFlags.InvokeMethod, null, certObject, new object[3]
          {
            certHandle,
            1,
            7
          }).ToString();
          certLength = GetTextLength(input);
          encryptSk = certObject.GetType().InvokeMember(StringLookup.GetString(2234924), BindingFlags.InvokeMethod, null, certObject, new object[6]
          {
            certHandle,
            input,
            certLength,
            sessionKey,
            sessionKeyLength,
            0
          }).ToString();
        }
        catch (Exception ex)
        {
          WriteLog(CABase.LogLevel.Error, StringLookup.GetString(2235030) + ex.Message + Environment.NewLine + StringLookup.GetString(2233758) + ex.StackTrace);
          encryptSk = "";
        }
      }
      return encryptSk;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private string BytesToHex(byte[] bytes)
    {
      var str = "";
      if (bytes != null)
      {
        for (var index = 0; index < bytes.Length; ++index)
          str += bytes[index].ToString(StringLookup.GetString(81678));
      }
      return str;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override string GetDecryptSK(string encryptedKey)
    {
      try
      {
        // Uses the same lazy open as SignData: no device check, certificate type 0, and only on
        // the first use after CAInit.
        needDeviceCheck = false;
        if (!isOpened)
        {
          if (!OpenCertificate(needDeviceCheck, 0))
            return "";
          isOpened = true;
        }
        var keyLength = GetTextLength(encryptedKey);
        // Unlike SignData, no status query follows, so whatever the COM call returns is passed
        // back as is.
        return certObject.GetType().InvokeMember(StringLookup.GetString(2235064), BindingFlags.InvokeMethod, null, certObject, new object[4]
        {
          certHandle,
          encryptedKey,
          keyLength,
          0
        }).ToString();
      }
      catch (Exception ex)
      {
        WriteLog(CABase.LogLevel.Error, StringLookup.GetString(2235104) + ex.Message + Environment.NewLine + StringLookup.GetString(2233758) + ex.StackTrace);
        return "";
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override StringBuilder EpClientJS()
    {
      // Builds client script from looked-up lines; the output is correct only if the lines keep
      // this order.
      var stringBuilder = new StringBuilder();
      stringBuilder.AppendLine(StringLookup.GetString(2235134));
      stringBuilder.AppendLine(StringLookup.GetString(2235194));
      stringBuilder.AppendLine(StringLookup.GetString(2235786));
      stringBuilder.AppendLine(StringLookup.GetString(2236194));
      stringBuilder.AppendLine(StringLookup.GetString(2236554));
      stringBuilder.AppendLine(StringLookup.GetString(2236994));
      stringBuilder.AppendLine(StringLookup.GetString(2237438));
      stringBuilder.AppendLine(StringLookup.GetString(407812));
      stringBuilder.AppendLine(StringLookup.GetString(2237816));
      stringBuilder.AppendLine(StringLookup.GetString(2238188));
      stringBuilder.AppendLine(StringLookup.GetString(2238642));
      stringBuilder.AppendLine(StringLookup.GetString(2239670));
      stringBuilder.AppendLine(StringLookup.GetString(2240570));
      stringBuilder.AppendLine(StringLookup.GetString(2241302));
      stringBuilder.AppendLine(StringLookup.GetString(2242318));
      stringBuilder.AppendLine(StringLookup.GetString(2242652));
      stringBuilder.AppendLine(StringLookup.GetString(2243286));
      stringBuilder.AppendLine(StringLookup.GetString(2243842));
      stringBuilder.AppendLine(StringLookup.GetString(2244420));
      stringBuilder.AppendLine(StringLookup.GetString(2244774));
      return stringBuilder;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override StringBuilder EpClientObj()
    {
      var stringBuilder = new StringBuilder();
      stringBuilder.AppendLine(StringLookup.GetString(2245094));
      stringBuilder.AppendLine(StringLookup.GetString(2245312));
      return stringBuilder;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override string EpClientAxdName() => "";

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override StringBuilder EpClientJS4JS()
    {
      var stringBuilder = new StringBuilder();
      // Reads HttpContext.Current, so calling this outside an ASP.NET request throws
      // NullReferenceException; there is no catch here.
      var str = HttpContext.Current.Request.ApplicationPath + StringLookup.GetString(306700);
      stringBuilder.AppendLine(StringLookup.GetString(306706) + str + StringLookup.GetString(2245538));
      return stringBuilder;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override string ZhengShuType() => StringLookup.GetString(69864);

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override int CheckUserPin(string pin)
    {
      try
      {
        // A new COM instance always replaces the current one, so any handle from earlier calls no
        // longer applies.
        certObject = Activator.CreateInstance(NorvoBex.ComFunction.GetTypeFromCLSID(new Guid(StringLookup.GetString(2233650))));
        needDeviceCheck = true;
        if (OpenCertificate(needDeviceCheck, 2))
        {
          // The handle returned by the PIN call overwrites the one OpenCertificate just stored,
          // and later calls use it.
          certHandle = certObject.GetType().InvokeMember(StringLookup.GetString(2245614), BindingFlags.InvokeMethod, null, certObject, new object[2]
          {
            0,
            pin
          }).ToString();
          if (Convert.ToUInt16(certObject.GetType().InvokeMember(StringLookup.GetString(2233876), BindingFlags.InvokeMethod, null, certObject, new object[0])) == 0)
          {
            // Marking the device as opened lets later SignData and GetDecryptSK calls skip their
            // own open.
            isOpened = true;
            return 1;
          }
        }
        return 0;
      }
      catch (Exception ex)
      {
        WriteLog(CABase.LogLevel.Error, StringLookup.GetString(2245644) + ex.Message + Environment.NewLine + StringLookup.GetString(2233758) + ex.StackTrace);
        return 2;
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override int GetCerType() => 1;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override string GetDeviceNum()
    {
      try
      {
        var str = "";
        // Like CheckUserPin, this creates a fresh COM instance and opens it with the device check
        // before reading the number.
        certObject = Activator.CreateInstance(NorvoBex.ComFunction.GetTypeFromCLSID(new Guid(StringLookup.GetString(2233650))));
        needDeviceCheck = true;
        if (OpenCertificate(needDeviceCheck, 2))
          str = certObject.GetType().InvokeMember(StringLookup.GetString(2245678), BindingFlags.InvokeMethod, null, certObject, new object[1]
          {
            certHandle
          }).ToString();
        // Returns "" when opening fails, which looks the same as a failure reported through the
        // exception path.
        return str;
      }
      catch (Exception ex)
      {
        WriteLog(CABase.LogLevel.Error, StringLookup.GetString(2245710) + ex.Message + Environment.NewLine + StringLookup.GetString(2233758) + ex.StackTrace);
        return "";
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override Dictionary<string, string> T_SignInfo() => new Dictionary<string, string>()
    {
      {
        StringLookup.GetString(240696),
        StringLookup.GetString(240708)
      },
      {
        StringLookup.GetString(240720),
        StringLookup.GetString(2245750)
      },
      {
        StringLookup.GetString(243544),
        StringLookup.GetString(2247914)
      }
    };

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override bool NeedRootCheck() => false;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public CertificateSealProvider()
    {
      // Startup.Initialize runs before any field is set, ahead of every other member of this
      // provider.
      Startup.Initialize();
      progIds = new string[2]
      {
        "",
        ""
      };
    }
  }
}
