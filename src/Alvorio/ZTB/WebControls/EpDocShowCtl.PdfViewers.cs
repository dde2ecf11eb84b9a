/*
 * Each nested class turns the parent EpDocShowCtl's state into the strings one PDF viewer variant
 * returns through the AbstractDoc overrides and IPdf members. Every fragment comes from
 * StringLookup.R8Cb3r2Forv by integer key and is joined with the parent's ID, ObjId, PDFTip, size
 * or permission flags (CanOpenCloseFile, CanSignFile, CanPrintFile). Branches choose between fixed
 * key sets based on those flags, on CheckIsIE and on appSettings values read through
 * ConfigurationManager. The methods shown only read from the parent and configuration and write
 * nothing back. GetSealCnt in PDF133 also calls out to a COM component.
 */
namespace Alvorio.ZTB.WebControls
{
    using ResourceStrings;
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Reflection;
    using System.Text;
    using System.Web.UI.WebControls;

    public partial class EpDocShowCtl : WebControl
    {
        public partial class PDF133 : AbstractDoc, IPdf
        {
            /// <summary>
            /// Concatenates three flag-dependent groups and three further pieces with no separators
            /// between them. The loop order is the output order, so reordering the loops changes
            /// the emitted text.
            /// </summary>
            public override string InitScript(EpDocShowCtl parent)
            {
                StringBuilder script = new StringBuilder();

                // Both arrays hold three keys, so either flag value yields the same number of
                // segments; when CanOpenCloseFile is false the second set is used.
                int[] openCloseKeys = parent.CanOpenCloseFile
                    ? new[] { 4876740, 4876836, 4876932 }
                    : new[] { 4877030, 4877126, 4877222 };
                foreach (int key in openCloseKeys)
                {
                    script.Append(StringLookup.R8Cb3r2Forv(key));
                }

                // Signing follows the same pattern, with one of two four-key sets chosen by
                // CanSignFile.
                int[] signKeys = parent.CanSignFile
                    ? new[] { 4877320, 4877416, 4877512, 4877608 }
                    : new[] { 4877704, 4877800, 4877896, 4877992 };
                foreach (int key in signKeys)
                {
                    script.Append(StringLookup.R8Cb3r2Forv(key));
                }

                // These two pieces are appended whatever the flags are.
                script.Append(StringLookup.R8Cb3r2Forv(5150804));
                script.Append(StringLookup.R8Cb3r2Forv(5150900));
                // The last piece depends only on CanPrintFile.
                script.Append(StringLookup.R8Cb3r2Forv(parent.CanPrintFile ? 4878088 : 4878184));
                return script.ToString();
            }

            /// <summary>
            /// Emits one line per key with AppendLine, in four groups. Lines in the second and
            /// fourth groups are prefixed with parent.ID, while lines in the first and third are
            /// emitted as looked up. For an ID of "doc1", each prefixed line is "doc1" followed by
            /// the looked-up text.
            /// </summary>
            public override string FunctionScript(EpDocShowCtl parent)
            {
                StringBuilder script = new StringBuilder();

                foreach (int key in new[] { 4878280, 2166964, 4174694 })
                {
                    script.AppendLine(StringLookup.R8Cb3r2Forv(key));
                }

                int[] controlFunctionKeys =
                {
                    4882414, 5150996, 5151170, 4882832, 5151662, 5152268, 4883582, 4874286,
                    4883862, 4883960, 4884102, 4884184, 4884308, 4884466, 4884628, 4884774,
                    4884854, 4884994, 4885082, 4885236, 4885364, 4885500
                };
                foreach (int key in controlFunctionKeys)
                {
                    // parent.ID is prepended as it stands; if it is null, string concatenation
                    // treats it as empty and the line is the looked-up text alone.
                    script.AppendLine(parent.ID + StringLookup.R8Cb3r2Forv(key));
                }

                int[] sharedFunctionKeys =
                {
                    4885778, 4886126, 4886624, 4887132, 4887658, 4888188,
                    4888622, 4889162, 4890318, 4890944, 4891824, 4892174
                };
                foreach (int key in sharedFunctionKeys)
                {
                    script.AppendLine(StringLookup.R8Cb3r2Forv(key));
                }

                foreach (int key in new[] { 4892422, 4893348, 4893910, 4894084, 4183820 })
                {
                    script.AppendLine(parent.ID + StringLookup.R8Cb3r2Forv(key));
                }

                return script.ToString();
            }

            public override string OpenScript()
            {
                // The first key is chosen when CheckIsIE reports true or when the app setting
                // equals the lookup value. A missing setting reads as null from AppSettings, which
                // does not match a non-null lookup value, so the browser check alone decides.
                bool useIeScript = EpDocShowCtl.CheckIsIE()
                    || ConfigurationManager.AppSettings[StringLookup.R8Cb3r2Forv(5174582)] == StringLookup.R8Cb3r2Forv(11324);
                return StringLookup.R8Cb3r2Forv(useIeScript ? 4894254 : 5174604);
            }

            public override string CloseScript()
            {
                return StringLookup.R8Cb3r2Forv(4894360);
            }

            /// <summary>
            /// Places parent.ObjId twice between three fixed pieces, so the same ObjId appears at
            /// both positions of the returned text.
            /// </summary>
            public string SignEvent(EpDocShowCtl parent)
            {
                return StringLookup.R8Cb3r2Forv(4179818) + parent.ObjId
                    + StringLookup.R8Cb3r2Forv(4894396) + parent.ObjId
                    + StringLookup.R8Cb3r2Forv(4894554);
            }

            public StringBuilder CreateJSObject()
            {
                return new StringBuilder();
            }

            /// <summary>
            /// Returns the count reported by a COM component whose CLSID is parsed from a looked-up
            /// GUID string. A failure in the GUID parse, type lookup, creation, invocation or
            /// integer conversion returns 0, so a caller cannot tell a failure from a zero count.
            /// </summary>
            public int GetSealCnt(string pdfPath)
            {
                try
                {
                    Type comType = NorvoBex.ComFunction.GetTypeFromCLSID(new Guid(StringLookup.R8Cb3r2Forv(4894644)));
                    object sealReader = Activator.CreateInstance(comType);
                    // The path crosses the COM boundary as Base64 of its UTF-8 bytes; for example,
                    // "a.pdf" becomes "YS5wZGY=". A null pdfPath makes GetBytes throw, and the
                    // catch turns that into 0.
                    string encodedPath = Convert.ToBase64String(Encoding.UTF8.GetBytes(pdfPath));
                    // This is a late-bound call by member name through reflection, so the name is
                    // resolved only at run time; a name the component lacks raises an exception
                    // that is caught below.
                    object count = sealReader.GetType().InvokeMember(
                        StringLookup.R8Cb3r2Forv(4894720),
                        BindingFlags.InvokeMethod,
                        null,
                        sealReader,
                        new object[] { encodedPath });
                    // The result goes through ToString before Convert.ToInt32, so either an
                    // integer or its digits as a string converts. A null result throws on ToString
                    // and ends as 0.
                    return Convert.ToInt32(count.ToString());
                }
                catch (Exception)
                {
                    return 0;
                }
            }

            public bool HasSeal(string PDFPath)
            {
                return false;
            }

            public string GetImgStr(int idx, string strLicenseKey)
            {
                return StringLookup.R8Cb3r2Forv(83006);
            }

            /// <summary>
            /// Builds two fixed entries; the second always maps to an empty string.
            /// </summary>
            public Dictionary<string, string> T_PDFSignInfo()
            {
                return new Dictionary<string, string>
                {
                    { StringLookup.R8Cb3r2Forv(4186394), StringLookup.R8Cb3r2Forv(4845184) },
                    { StringLookup.R8Cb3r2Forv(4186426), "" }
                };
            }

            public string GetQZEndTime(string strLic)
            {
                return "";
            }
        }

        public class PDF134 : AbstractDoc, IPdf
        {
            /// <summary>
            /// Joins ObjId, the two sizes and PDFTip between five fixed pieces. Unit.ToString
            /// includes the unit suffix, so Unit.Pixel(600) gives "600px" and Unit.Percentage(100)
            /// gives "100%".
            /// </summary>
            public override string CreateObjScript(EpDocShowCtl parent, Unit Width, Unit Height)
            {
                return StringLookup.R8Cb3r2Forv(4161446) + parent.ObjId
                    + StringLookup.R8Cb3r2Forv(5175246) + Width.ToString()
                    + StringLookup.R8Cb3r2Forv(4161602) + Height.ToString()
                    + StringLookup.R8Cb3r2Forv(4186568) + parent.PDFTip
                    + StringLookup.R8Cb3r2Forv(5175374);
            }

            public override string InitScript(EpDocShowCtl parent)
            {
                StringBuilder script = new StringBuilder();
                // Only the case where signing is forbidden adds text; when signing is allowed,
                // nothing is appended before the replacements run.
                if (!parent.CanSignFile)
                {
                    script.Append(StringLookup.R8Cb3r2Forv(5175512));
                }
                // The two replacements run in sequence, the second over the output of the first,
                // so text produced by the first can be matched by the second. PDF135.InitScript
                // applies the same pair.
                return script.ToString()
                    .Replace(StringLookup.R8Cb3r2Forv(444778), StringLookup.R8Cb3r2Forv(132))
                    .Replace(StringLookup.R8Cb3r2Forv(4162872), StringLookup.R8Cb3r2Forv(1220356));
            }

            /// <summary>
            /// Every line here carries the parent.ID prefix, one line per key in key order.
            /// </summary>
            public override string FunctionScript(EpDocShowCtl parent)
            {
                StringBuilder script = new StringBuilder();
                int[] functionKeys =
                {
                    5154462, 5175980, 5172990, 5078666, 4840018, 4840182, 5176358, 4840630, 4840830,
                    4883862, 5176504, 5177176, 4412016, 5177434, 4179446, 5177718, 5177810
                };
                foreach (int key in functionKeys)
                {
                    script.AppendLine(parent.ID + StringLookup.R8Cb3r2Forv(key));
                }
                return script.ToString();
            }

            public override string OpenScript()
            {
                return StringLookup.R8Cb3r2Forv(5177912);
            }

            public override string CloseScript()
            {
                return "";
            }

            /// <summary>
            /// Has the same shape as PDF133.SignEvent, with a different second and third piece.
            /// </summary>
            public string SignEvent(EpDocShowCtl parent)
            {
                return StringLookup.R8Cb3r2Forv(4179818) + parent.ObjId
                    + StringLookup.R8Cb3r2Forv(5080078) + parent.ObjId
                    + StringLookup.R8Cb3r2Forv(4954204);
            }

            public StringBuilder CreateJSObject()
            {
                return new StringBuilder();
            }

            public int GetSealCnt(string pdfPath)
            {
                throw new Exception();
            }

            public bool HasSeal(string PDFPath)
            {
                return false;
            }

            public string GetImgStr(int idx, string strLicenseKey)
            {
                return "";
            }

            public int GetImgCnt(string strLicenseKey)
            {
                return 1;
            }

            public bool SignCheck(string pdfPath, string pin, string LicenseKey)
            {
                throw new NotSupportedException();
            }

            public Dictionary<string, string> T_PDFSignInfo()
            {
                return new Dictionary<string, string>
                {
                    { StringLookup.R8Cb3r2Forv(4186394), StringLookup.R8Cb3r2Forv(5178466) },
                    { StringLookup.R8Cb3r2Forv(4186426), "" }
                };
            }

            public string GetQZEndTime(string strLic)
            {
                return "";
            }
        }

        public partial class PDF135 : AbstractDoc, IPdf
        {
            public override string CreateObjScript(EpDocShowCtl parent, Unit Width, Unit Height)
            {
                // When this setting matches the lookup value, the result has PDF134's shape, with
                // ObjId, size and PDFTip placed between fixed pieces. Otherwise a second form is
                // built from a configurable value.
                if (ConfigurationManager.AppSettings[StringLookup.R8Cb3r2Forv(5178478)] == StringLookup.R8Cb3r2Forv(11324))
                {
                    return StringLookup.R8Cb3r2Forv(4161446) + parent.ObjId
                        + StringLookup.R8Cb3r2Forv(5178500) + Width.ToString()
                        + StringLookup.R8Cb3r2Forv(4161602) + Height.ToString()
                        + StringLookup.R8Cb3r2Forv(4186568) + parent.PDFTip
                        + StringLookup.R8Cb3r2Forv(4374014);
                }

                // A null or empty setting falls back to a looked-up default.
                string viewerSetting = ConfigurationManager.AppSettings[StringLookup.R8Cb3r2Forv(5178628)];
                if (string.IsNullOrEmpty(viewerSetting))
                {
                    viewerSetting = StringLookup.R8Cb3r2Forv(5178642);
                }

                // Width and height go into the leading segment; the setting value is then placed
                // between two more fixed pieces.
                string objectTag = StringLookup.R8Cb3r2Forv(4180394) + Width.ToString()
                    + StringLookup.R8Cb3r2Forv(4180524) + Height.ToString()
                    + StringLookup.R8Cb3r2Forv(4180544);
                return objectTag + StringLookup.R8Cb3r2Forv(5018574) + viewerSetting + StringLookup.R8Cb3r2Forv(5178946);
            }

            /// <summary>
            /// Branches on the same setting as CreateObjScript, so the init text matches the form
            /// that method produced. Changing the condition in one method without the other would
            /// pair mismatched outputs.
            /// </summary>
            public override string InitScript(EpDocShowCtl parent)
            {
                StringBuilder script = new StringBuilder();
                if (ConfigurationManager.AppSettings[StringLookup.R8Cb3r2Forv(5178478)] == StringLookup.R8Cb3r2Forv(11324))
                {
                    // Each forbidden action adds its own piece; when both printing and signing are
                    // allowed, this branch appends nothing.
                    if (!parent.CanPrintFile)
                    {
                        script.Append(StringLookup.R8Cb3r2Forv(5078180));
                    }
                    if (!parent.CanSignFile)
                    {
                        script.Append(StringLookup.R8Cb3r2Forv(4670700));
                    }
                }
                else
                {
                    // The second form always starts with this piece, then adds one piece per
                    // forbidden action, print before sign.
                    script.Append(StringLookup.R8Cb3r2Forv(5179834));
                    if (!parent.CanPrintFile)
                    {
                        script.Append(StringLookup.R8Cb3r2Forv(5180024));
                    }
                    if (!parent.CanSignFile)
                    {
                        script.Append(StringLookup.R8Cb3r2Forv(5180088));
                    }
                }
                return script.ToString()
                    .Replace(StringLookup.R8Cb3r2Forv(444778), StringLookup.R8Cb3r2Forv(132))
                    .Replace(StringLookup.R8Cb3r2Forv(4162872), StringLookup.R8Cb3r2Forv(1220356));
            }
        }
    }
}
