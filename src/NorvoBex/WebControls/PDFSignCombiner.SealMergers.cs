/*
 * Merges signature and seal data strings into an existing PDF file through several interchangeable
 * back ends: a timestamp COM object, native entry points chosen by the XML shape of each entry, a
 * late-bound COM component, a managed signature API, a seal COM class, a reflectively loaded
 * assembly, and a PDF library that runs seal-info executes. Most methods take a PDF path and a
 * list of sign-data strings, handle the entries in list order, log each one, and return false at
 * the first failing step or on a caught exception. Several methods write a temporary copy beside
 * the PDF and either replace the PDF from it or hand both paths to a component. Two small helpers
 * append an XML element and send a string body over HTTP.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using EpSignature.epsignature.api;
using com.kinggrid.pdf;
using System.Net;
using System.Runtime.InteropServices;
using com.kinggrid.pdf.executes.customize.iwebpdf;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.CompilerServices;
using AlvorioServiceSecurity;

namespace NorvoBex.WebControls
{
    public partial class PDFSignCombiner
    {
        /// <summary>
        /// Writes each entry of 1000 or more characters to a numbered file and registers it with
        /// the timestamp object. Shorter entries are skipped and use no index, so the numbering
        /// stays contiguous: entries of lengths 1200, 50 and 3000 give files numbered 0 and 1. This
        /// method does not delete those files.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool MergeTimeStampFiles(string TempMPSFileBase, List<string> MerLst)
        {
            XSTIMESTAMPSERVERLib.ITimeStamp objTimeStamp = Activator.CreateInstance(NorvoBex.ComFunction.GetTypeFromCLSID(new Guid(ResourceStrings.StringLookup.R8Cb3r2Forv(1815944)))) as XSTIMESTAMPSERVERLib.ITimeStamp;
            // Clears the object's merge list, so only files added by this call are merged.
            objTimeStamp.RemoveAll();
            int i = 0;
            foreach (string SealPdfMPSStr in MerLst)
            {
                if (SealPdfMPSStr.Length >= 1000)
                {
                    StreamWriter wt = new StreamWriter(TempMPSFileBase + i.ToString() + ResourceStrings.StringLookup.R8Cb3r2Forv(1815076));
                    wt.Write(SealPdfMPSStr);
                    wt.Flush();
                    wt.Close();
                    objTimeStamp.AddMergeData(TempMPSFileBase + i.ToString() + ResourceStrings.StringLookup.R8Cb3r2Forv(1815076));
                    i += 1;
                }
            }

            // OpenFile on the base path is tried up to five times with no delay between attempts,
            // and the first 0 result returns true. It is still called when no entry was long
            // enough to be added.
            for (int k = 0; k < 5; k++)
                if (objTimeStamp.OpenFile(TempMPSFileBase, "") == 0)
                    return true;
            return false;
        }

        /// <summary>
        /// Applies each sign-data entry to the PDF in turn. A PDF library reads the current file,
        /// writes the sealed result to a temp file, and the temp file is copied back over the PDF.
        /// Each later entry therefore builds on the file produced by the one before. An empty list
        /// returns true without touching the file.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool CombineWhithNewZALBEVANJinGe(string PDFPath, System.Collections.Generic.List<string> SingLst)
        {
            KGPdfHummer kg = null;
            FileStream fs = null;
            string Guidfile = System.Guid.NewGuid().ToString();
            // The temp file sits in the PDF's own directory under a GUID name. The same path is
            // reused for every entry, because FileMode.Create truncates it on each pass.
            string Temppath = Path.GetDirectoryName(PDFPath) + ResourceStrings.StringLookup.R8Cb3r2Forv(81818) + Guidfile + ResourceStrings.StringLookup.R8Cb3r2Forv(1807010);

            try
            {
                foreach (var signdatas in SingLst)
                {
                    this.Log(LogLevel.Debug, ResourceStrings.StringLookup.R8Cb3r2Forv(1816020) + signdatas);

                    // Each entry is parsed on its own. string.Join over a one-element array
                    // returns that element unchanged, so the parser receives exactly this entry.
                    List<string> signdataslist = new List<string>();
                    signdataslist.Add(signdatas);
                    this.Log(LogLevel.Info, ResourceStrings.StringLookup.R8Cb3r2Forv(1816046) + PDFPath);
                    if (File.Exists(PDFPath))
                    {
                        fs = new FileStream(Temppath, FileMode.Create, FileAccess.ReadWrite);

                        // The PDF is opened as the input stream and fs receives the output. The
                        // result reaches PDFPath only through the copy after DoExecute.
                        kg = KGPdfHummer.CreateInstance(new FileStream(PDFPath, FileMode.Open), null, fs, true);

                        List<KGSealInfo> msealinfor = KGiWebPdfParser.ParserSaveSignDataToLocal(string.Join(ResourceStrings.StringLookup.R8Cb3r2Forv(83048), signdataslist.ToArray()));

                        List<KGSealInfo> ObjKGSealInfo = new List<KGSealInfo>();
                        List<KGSealInfo> ObjKGSealInfoST = new List<KGSealInfo>();

                        PdfElecSeal4SaveSignDataToLocal addChildExecute = new PdfElecSeal4SaveSignDataToLocal(null);

                        // Items that have a straddle type collect into one group until an item
                        // with a straddle end closes it. Each closed group gets its own execute,
                        // and a fresh list and execute then begin. For A(straddle), B(straddle,
                        // end), C(plain) and D(straddle), {A,B} is queued, C goes to the plain
                        // list, and D never gets an end, so it is not queued.
                        foreach (KGSealInfo item in msealinfor)
                        {
                            if (item.getStraddleType() != null)
                            {
                                ObjKGSealInfoST.Add(item);
                                if (item.getStraddleEnd() != null)
                                {
                                    addChildExecute.SetSealInfos(ObjKGSealInfoST);
                                    kg.AddExecute(addChildExecute);
                                    ObjKGSealInfoST = new List<KGSealInfo>();
                                    addChildExecute = new PdfElecSeal4SaveSignDataToLocal(null);
                                }
                            }
                            else
                            {
                                ObjKGSealInfo.Add(item);
                            }
                        }

                        // All plain seals share one execute, queued after every closed straddle
                        // group.
                        if (ObjKGSealInfo.Count > 0)
                        {
                            PdfElecSeal4SaveSignDataToLocal addChildExecute1 = new PdfElecSeal4SaveSignDataToLocal(null);
                            addChildExecute1.SetSealInfos(ObjKGSealInfo);
                            kg.AddExecute(addChildExecute1);
                        }

                        // Runs the queued executes into the temp file, then overwrites the PDF
                        // with the temp file.
                        kg.DoExecute();
                        File.Copy(Temppath, PDFPath, true);
                    }
                    else
                    {
                        // A missing PDF stops the loop. Entries already applied in earlier passes
                        // stay in the file.
                        this.Log(LogLevel.Error, ResourceStrings.StringLookup.R8Cb3r2Forv(1816074));
                        return false;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                this.Log(LogLevel.Error, ResourceStrings.StringLookup.R8Cb3r2Forv(1816140) + ex.ToString() + ResourceStrings.StringLookup.R8Cb3r2Forv(1806234) + ex.StackTrace);
                return false;
            }
            finally
            {
                if (fs != null)
                {
                    try
                    {
                        fs.Close();
                    }
                    catch { }
                }
                if (kg != null)
                    kg.Close();
                // The temp file is deleted whether the method succeeded, returned early or threw.
                File.Delete(Temppath);
            }
        }

        /// <summary>
        /// Classifies each entry with Signdatatype. Type 1 goes to a merge function loaded from a
        /// native library, and any other non-zero type goes to ZENVIRO_MergeSealByFileName with a
        /// fixed second argument. A result code of 0 means success.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool MergeSealsByType(string pdfPath, List<string> signDatas)
        {
            try
            {
                // Starting at 1 means the method returns false for an empty list or when every
                // entry is type 0. For [type 0, successful type 1] the code ends at 0 and the
                // method returns true.
                int code = 1;
                foreach (var signdatas in signDatas)
                {
                    this.Log(LogLevel.Debug, ResourceStrings.StringLookup.R8Cb3r2Forv(1816174) + signdatas);
                    int type = Signdatatype(signdatas);
                    if (type == 0)
                    {
                        // A skipped entry leaves the code unchanged.
                        this.Log(LogLevel.Error, ResourceStrings.StringLookup.R8Cb3r2Forv(1816214));
                    }
                    else if (type == 1)
                    {
                        // The library is loaded again and the function looked up again for every
                        // type-1 entry.
                        DllInvoke dll = new DllInvoke(ResourceStrings.StringLookup.R8Cb3r2Forv(1816250));
                        if (dll.loaded == 0)
                        {
                            this.Log(LogLevel.Error, ResourceStrings.StringLookup.R8Cb3r2Forv(1816286));
                            return false;
                        }
                        ZENVIRO_MergeSeal_API mergeSeal = (ZENVIRO_MergeSeal_API)dll.Invoke(ResourceStrings.StringLookup.R8Cb3r2Forv(1816330), typeof(ZENVIRO_MergeSeal_API));

                        if (mergeSeal == null)
                        {
                            this.Log(LogLevel.Error, ResourceStrings.StringLookup.R8Cb3r2Forv(1816362));
                            return false;
                        }
                        code = mergeSeal(pdfPath, signdatas);
                        this.Log(LogLevel.Debug, ResourceStrings.StringLookup.R8Cb3r2Forv(1816406) + code.ToString());
                    }
                    else
                    {
                        code = ZENVIRO_MergeSealByFileName(pdfPath, ResourceStrings.StringLookup.R8Cb3r2Forv(1816454), signdatas);
                        this.Log(LogLevel.Debug, ResourceStrings.StringLookup.R8Cb3r2Forv(1816466) + code.ToString());
                    }
                    // The first merge that fails ends the list with false.
                    if (type != 0 && code != 0)
                        return false;

                }
                return code == 0;
            }
            catch (Exception)
            {
                // Exceptions return false without being logged.
                return false;
            }
        }

        /// <summary>
        /// Returns 1 or 2 depending on which of two lookup names the document's top-level element
        /// carries, or 0 for any other name.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int Signdatatype(string signdata)
        {
            int type = 0;
            try
            {
                XmlDocument doc = ConvertStringToXmlDocument(signdata);
                // Enumerating the document visits only its top-level nodes, and the last matching
                // node wins. A non-element node such as an XML declaration matches no name.
                foreach (XmlNode node in doc)
                {
                    // Names are lowercased before comparison, so the lookup strings are matched
                    // against the lowercase form.
                    string xmlnode = node.Name.ToLower();
                    if (xmlnode == ResourceStrings.StringLookup.R8Cb3r2Forv(1816514))
                    {
                        type = 1;
                    }
                    else if (xmlnode == ResourceStrings.StringLookup.R8Cb3r2Forv(1816534))
                    {
                        type = 2;
                    }
                }


                return type;
            }
            catch (Exception)
            {
                // On a parse failure the loop never runs, so the value logged and returned is 0.
                this.Log(LogLevel.Error, ResourceStrings.StringLookup.R8Cb3r2Forv(1816546));
                return type;
            }
        }

        /// <summary>
        /// Drives a COM component chosen by CLSID through a fixed sequence of late-bound calls for
        /// each entry. Each call's result must convert to the same lookup string, and any mismatch
        /// returns false at once. The instance is stored in the shared comInstance2 field rather
        /// than a local. The method returns true only after at least one entry completes the whole
        /// sequence, so an empty list returns false.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool ProcessSealsWithComObject(string pdfPath, List<string> signDatas)
        {
            Type ObjPDFSingCmb = NorvoBex.ComFunction.GetTypeFromCLSID(new System.Guid(ResourceStrings.StringLookup.R8Cb3r2Forv(1816586)));
            bool retflag = false;
            // The object is created before the file check, so a missing PDF still leaves an
            // instance in comInstance2.
            comInstance2 = Activator.CreateInstance(ObjPDFSingCmb);
            try
            {
                if (!File.Exists(pdfPath))
                {
                    this.Log(LogLevel.Error, ResourceStrings.StringLookup.R8Cb3r2Forv(1816766));
                    return false;
                }
                foreach (string signdatas in signDatas)
                {
                    this.Log(LogLevel.Debug, ResourceStrings.StringLookup.R8Cb3r2Forv(1816662) + signdatas);
                    // The result of this first parameterless call is ignored; the checked steps
                    // follow it.
                    comInstance2.GetType().InvokeMember(ResourceStrings.StringLookup.R8Cb3r2Forv(1804828), BindingFlags.InvokeMethod, null, comInstance2, null);

                    // The open step takes the PDF path. The later data step takes the current
                    // entry.
                    object res = comInstance2.GetType().InvokeMember(ResourceStrings.StringLookup.R8Cb3r2Forv(1814536), BindingFlags.InvokeMethod, null, comInstance2, new object[] { pdfPath });
                    if (res.ToString() != ResourceStrings.StringLookup.R8Cb3r2Forv(69870))
                        return false;
                    res = comInstance2.GetType().InvokeMember(ResourceStrings.StringLookup.R8Cb3r2Forv(1814562), BindingFlags.InvokeMethod, null, comInstance2, null);
                    if (res.ToString() != ResourceStrings.StringLookup.R8Cb3r2Forv(69870))
                        return false;
                    res = comInstance2.GetType().InvokeMember(ResourceStrings.StringLookup.R8Cb3r2Forv(1814584), BindingFlags.InvokeMethod, null, comInstance2, new object[] { signdatas });
                    if (res.ToString() != ResourceStrings.StringLookup.R8Cb3r2Forv(69870))
                        return false;
                    res = comInstance2.GetType().InvokeMember(ResourceStrings.StringLookup.R8Cb3r2Forv(1814616), BindingFlags.InvokeMethod, null, comInstance2, null);
                    this.Log(LogLevel.Debug, ResourceStrings.StringLookup.R8Cb3r2Forv(1816694) + (res != null ? res.ToString() : null));
                    if (res.ToString() != ResourceStrings.StringLookup.R8Cb3r2Forv(69870))
                        return false;
                    retflag = true;
                }
                // comInstance2 is cleared only on this normal path. Every early return and every
                // exception leaves it set.
                if (comInstance2 != null)
                    comInstance2 = null;

                this.Log(LogLevel.Debug, ResourceStrings.StringLookup.R8Cb3r2Forv(1816732) + retflag.ToString());
                return retflag;
            }
            catch (Exception ex)
            {
                this.Log(LogLevel.Error, ResourceStrings.StringLookup.R8Cb3r2Forv(1816832) + ex.ToString() + ResourceStrings.StringLookup.R8Cb3r2Forv(1806234) + ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Sends the whole list to EpSignatureApi.WXMerge in one call, together with the bytes of a
        /// copy of the PDF. The returned bytes then replace the original file.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool MergeSealsWithEpSignature(string pdfPath, List<string> signDatas)
        {
            string sPath = Path.GetDirectoryName(pdfPath);
            // The copy has a fixed name in the PDF's directory, is overwritten on each call, and
            // is left on disk afterwards.
            File.Copy(pdfPath, sPath + ResourceStrings.StringLookup.R8Cb3r2Forv(1816866), true);
            FileStream fs = new FileStream(sPath + ResourceStrings.StringLookup.R8Cb3r2Forv(1816866), FileMode.Open, FileAccess.Read);
            FileStream fs1 = null;
            try
            {
                byte[] btAllFile = new byte[fs.Length];
                // The file is read in a single call, and its length is cast to int, which limits
                // it to about 2 GB.
                fs.Read(btAllFile, 0, (int)fs.Length);
                byte[] finalFile = EpSignatureApi.WXMerge(btAllFile, signDatas);

                // A null result returns false before the original is opened for writing, so the
                // PDF stays unchanged.
                if (finalFile == null)
                {
                    this.Log(LogLevel.Debug, ResourceStrings.StringLookup.R8Cb3r2Forv(1816888));
                    return false;
                }
                // FileMode.Create truncates the original before the merged bytes are written. The
                // using block closes fs1, so the second Close in finally does nothing.
                using (fs1 = new FileStream(pdfPath, FileMode.Create, FileAccess.Write))
                {
                    fs1.Write(finalFile, 0, finalFile.Length);
                }
                return true;
            }
            catch (Exception ex)
            {
                this.Log(LogLevel.Error, ResourceStrings.StringLookup.R8Cb3r2Forv(1816918) + ex.ToString() + ResourceStrings.StringLookup.R8Cb3r2Forv(1806234) + ex.StackTrace);

                return false;
            }
            finally
            {
                if (fs1 != null) fs1.Close();
                if (fs != null) fs.Close();
            }
        }

        /// <summary>
        /// For each entry, copies the PDF to a GUID-named temp file and passes both paths, each
        /// Base64-encoded, to the seal class's Pdf_PackLastSignPart together with the entry. A
        /// result of 0 is success, and any other value is logged and returns false.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool PackLastSignPartsWithBjca(string pdfPath, List<string> signDatas)
        {
            BJCAPdfSealLib.BJCAPdfSealClass pdfSeal = null;
            try
            {
                if (!File.Exists(pdfPath))
                {
                    this.Log(LogLevel.Error, ResourceStrings.StringLookup.R8Cb3r2Forv(1816954));
                    return false;
                }
                foreach (string signdatas in signDatas)
                {
                    string Guidfile = System.Guid.NewGuid().ToString();
                    string Temppath = Path.GetDirectoryName(pdfPath) + ResourceStrings.StringLookup.R8Cb3r2Forv(81818) + Guidfile + ResourceStrings.StringLookup.R8Cb3r2Forv(1807010);
                    // Each entry copies the current PDF to a new GUID-named temp file, which is
                    // deleted once the component has read it.
                    File.Copy(pdfPath, Temppath, true);
                    // Both paths are turned into bytes under an encoding looked up by name and
                    // then into Base64 text, which is the form the component receives.
                    Encoding utf8 = Encoding.GetEncoding(ResourceStrings.StringLookup.R8Cb3r2Forv(1161490));
                    Byte[] encodedBytesTempath = utf8.GetBytes(Temppath);
                    string TemppathString = Convert.ToBase64String(encodedBytesTempath, 0, encodedBytesTempath.Length);
                    Byte[] encodedBytespdfPath = utf8.GetBytes(pdfPath);
                    string pdfPathString = Convert.ToBase64String(encodedBytespdfPath, 0, encodedBytespdfPath.Length);
                    // A new seal object is created for every entry.
                    pdfSeal = new BJCAPdfSealLib.BJCAPdfSealClass();
                    this.Log(LogLevel.Debug, ResourceStrings.StringLookup.R8Cb3r2Forv(1816978) + signdatas);
                    int result = pdfSeal.Pdf_PackLastSignPart(TemppathString, pdfPathString, signdatas);
                    // The temp copy is deleted before the result is checked, so it is removed on
                    // both success and a non-zero result.
                    File.Delete(Temppath);
                    if (result != 0)
                    {
                        this.Log(LogLevel.Error, ResourceStrings.StringLookup.R8Cb3r2Forv(1817010) + result.ToString());
                        return false;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                this.Log(LogLevel.Error, ResourceStrings.StringLookup.R8Cb3r2Forv(1817048) + ex.ToString() + ResourceStrings.StringLookup.R8Cb3r2Forv(1806234) + ex.StackTrace);
                return false;
            }
            finally
            {
                // Only the reference is dropped here; nothing else on the seal object is released.
                if (pdfSeal != null)
                    pdfSeal = null;
            }
        }

        /// <summary>
        /// Follows the same per-entry steps as PackLastSignPartsWithBjca. Instead of a referenced
        /// class, it uses a type and method loaded by name from an assembly.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool PackSignPartsViaReflection(string pdfPath, List<string> signDatas)
        {
            // The existence check comes before the try, so a missing file returns false without
            // the exception handler.
            if (!File.Exists(pdfPath))
            {
                this.Log(LogLevel.Error, ResourceStrings.StringLookup.R8Cb3r2Forv(1816954));
                return false;
            }
            try
            {
                foreach (string signdatas in signDatas)
                {
                    string Guidfile = System.Guid.NewGuid().ToString();
                    string Temppath = Path.GetDirectoryName(pdfPath) + ResourceStrings.StringLookup.R8Cb3r2Forv(81818) + Guidfile + ResourceStrings.StringLookup.R8Cb3r2Forv(1807010);
                    File.Copy(pdfPath, Temppath, true);
                    Encoding utf8 = Encoding.GetEncoding(ResourceStrings.StringLookup.R8Cb3r2Forv(1161490));
                    Byte[] encodedBytesTempath = utf8.GetBytes(Temppath);
                    string TemppathString = Convert.ToBase64String(encodedBytesTempath, 0, encodedBytesTempath.Length);
                    Byte[] encodedBytespdfPath = utf8.GetBytes(pdfPath);
                    string pdfPathString = Convert.ToBase64String(encodedBytespdfPath, 0, encodedBytespdfPath.Length);
                    this.Log(LogLevel.Debug, ResourceStrings.StringLookup.R8Cb3r2Forv(1816978) + signdatas);
                    // The assembly is loaded and the type and method resolved again for each
                    // entry. A type or method that is not found leads to a NullReferenceException
                    // on the next use. It is caught below and returns false.
                    var driverType = Assembly.Load(ResourceStrings.StringLookup.R8Cb3r2Forv(1817086)).GetType(ResourceStrings.StringLookup.R8Cb3r2Forv(1817134));
                    System.Reflection.MethodInfo mi = driverType.GetMethod(ResourceStrings.StringLookup.R8Cb3r2Forv(1817200));
                    object driver = Activator.CreateInstance(driverType);
                    // The invoked method must return an int, because the object is unboxed
                    // directly. Exceptions thrown inside it arrive wrapped in a
                    // TargetInvocationException and are caught below.
                    var result = (int)mi.Invoke(driver, new object[] { TemppathString, pdfPathString, signdatas });
                    File.Delete(Temppath);
                    if (result != 0)
                    {
                        this.Log(LogLevel.Error, ResourceStrings.StringLookup.R8Cb3r2Forv(1817010) + result.ToString());
                        return false;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                this.Log(LogLevel.Error, ResourceStrings.StringLookup.R8Cb3r2Forv(1817048) + ex.ToString() + ResourceStrings.StringLookup.R8Cb3r2Forv(1806234) + ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Sends every entry to the native merge function with no type check, reloading the library
        /// for each entry. It returns true only when every entry returns code 0.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool MergeSealsViaDll(string pdfPath, List<string> signDatas)
        {
            try
            {
                int code = 1;
                foreach (var signdatas in signDatas)
                {
                    this.Log(LogLevel.Debug, ResourceStrings.StringLookup.R8Cb3r2Forv(1817246) + signdatas);
                    DllInvoke dll = new DllInvoke(ResourceStrings.StringLookup.R8Cb3r2Forv(1816250));
                    if (dll.loaded == 0)
                    {
                        this.Log(LogLevel.Error, ResourceStrings.StringLookup.R8Cb3r2Forv(1816286));
                        return false;
                    }
                    ZENVIRO_MergeSeal_API mergeSeal = (ZENVIRO_MergeSeal_API)dll.Invoke(ResourceStrings.StringLookup.R8Cb3r2Forv(1816330), typeof(ZENVIRO_MergeSeal_API));

                    if (mergeSeal == null)
                    {
                        this.Log(LogLevel.Error, ResourceStrings.StringLookup.R8Cb3r2Forv(1816362));
                        return false;
                    }
                    code = mergeSeal(pdfPath, signdatas);
                    this.Log(LogLevel.Debug, ResourceStrings.StringLookup.R8Cb3r2Forv(1816406) + code.ToString());
                    // As in MergeSealsByType, the first merge that fails ends the list with false.
                    if (code != 0)
                        return false;

                }
                // An empty list returns false.
                return code == 0;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Tries MergeSignatureData first, and only if that returns false runs MergeSignatureChunks
        /// with the same path and list. The second method's result then becomes the answer.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool MergeSealsWithFallback(string pdfPath, List<string> signDatas)
        {
            bool merged = MergeSignatureData(pdfPath, signDatas);
            if (!merged)
            {
                merged = MergeSignatureChunks(pdfPath, signDatas);
                return merged;
            }
            return merged;
        }



        /// <summary>
        /// Creates an element with no namespace and adds it as the last child of parentnode.
        /// InnerText stores the value as escaped text, so markup in it is not parsed. parentnode
        /// must belong to xmldoc, or AppendChild throws an ArgumentException.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AppendXmlElement(XmlDocument xmldoc, XmlNode parentnode, string nodename, string nodevalue)
        {
            XmlNode node_wz = xmldoc.CreateNode(XmlNodeType.Element, nodename, null);
            node_wz.InnerText = nodevalue;
            parentnode.AppendChild(node_wz);
        }

        /// <summary>
        /// Sends sbParam as the request body to Url and returns the response body as text. Network
        /// errors and error status codes come out of GetResponse as a WebException, which is not
        /// caught here.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string webrequest(string sbParam, string Url)
        {
            HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(Url);

            // ContentLength is the byte count under the looked-up encoding, not the character
            // count. A character that takes two bytes adds two.
            byte[] bs = Encoding.GetEncoding(ResourceStrings.StringLookup.R8Cb3r2Forv(981928)).GetBytes(sbParam);

            webRequest.Method = ResourceStrings.StringLookup.R8Cb3r2Forv(83782);
            webRequest.ContentLength = bs.Length;
            webRequest.ContentType = ResourceStrings.StringLookup.R8Cb3r2Forv(1817292);
            // One redirect is followed automatically. A second redirect makes the request fail
            // with a WebException.
            webRequest.MaximumAutomaticRedirections = 1;
            webRequest.AllowAutoRedirect = true;

            Stream requestStream = webRequest.GetRequestStream();
            requestStream.Write(bs, 0, bs.Length);
            requestStream.Close();

            HttpWebResponse webResponse = (HttpWebResponse)webRequest.GetResponse();
            // The response is always decoded as UTF-8, whatever charset the server declares.
            StreamReader myStreamReader = new StreamReader(webResponse.GetResponseStream(), Encoding.UTF8);
            string responseText = myStreamReader.ReadToEnd();
            myStreamReader.Close();
            webResponse.Close();
            return responseText;
        }
    }
}
