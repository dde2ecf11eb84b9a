/*
 * Merges seal data into an existing PDF at the same path, with one method per signing back end;
 * each method takes the file path and a list of seal-data entries. Most methods handle one entry
 * at a time on that path, so each merge applies to the output of the one before. A failure part
 * way leaves the earlier merges in the file. Failure handling differs: some methods return false,
 * some log and rethrow, and some swallow exceptions. MergeSignaturesByType picks a merger from the
 * tag after each entry's ☆, and mergeRealSignature_CESDK hands the whole list to BatchSignFiles
 * when the CESDKUrl setting is not empty.
 */
using NorvoBex.TZWY_WebReference;
using SealServiceClientLib;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Text;

namespace NorvoBex.WebControls
{
	public partial class PDFSignCombiner
	{
		private bool MergeSealsWithService(string filePath, List<string> oriSignMergeInfoList)
		{
			bool merge = false;
			try
			{
				// The setting key comes from the lookup table. A missing or empty value throws
				// into the catch below, so the method logs the error and returns false.
				string apdfMergeType = ConfigurationManager.AppSettings[ResourceStrings.StringLookup.GetString(1813322)];
                if (string.IsNullOrEmpty(apdfMergeType))
                {
                    throw new Exception("检测到本地调用Apdf合并在webConfig没有参数ApdfMergeType");
                }
                byte[] merge_data = null;

				// A missing file is logged and gives false. An existing file with an empty list
				// gives true.
				if (File.Exists(filePath))
				{
					foreach (string tmpMergeInfo in oriSignMergeInfoList)
					{
						this.Log(LogLevel.Debug, "签章校验合并数据信息：" + tmpMergeInfo);
                        // Each entry is Base64 of text in the system default code page. Brackets
                        // are stripped and two looked-up substrings are replaced, then the text is
                        // split on '@' into one piece per seal. A decoded "[p@q]" gives "p" and
                        // "q" when neither looked-up substring occurs.
                        String szData = Encoding.Default.GetString(Convert.FromBase64String(tmpMergeInfo));

                        ISealServiceClient sealserviceclient = SealServiceClientFactory.Instance;

                        string[] rsaDataList = szData.Replace("[", "").Replace("]", "").Replace(ResourceStrings.StringLookup.GetString(1814254), ResourceStrings.StringLookup.GetString(81818)).Replace(ResourceStrings.StringLookup.GetString(1814264), ResourceStrings.StringLookup.GetString(81818)).Split('@');
                        foreach (string strRsaData in rsaDataList)
						{
                            byte[] documentBin;
                            // The file is re-read for every piece, so each piece is merged into
                            // the PDF as the previous piece rewrote it.
                            using (FileStream fs = new FileStream(filePath, FileMode.Open))
                            {
                                MemoryStream memStm = new MemoryStream();
                                int bufferSize = 10240;
                                byte[] buffer = new byte[bufferSize];
                                int total = 0;
                                int count = 0;
                                count = fs.Read(buffer, count, bufferSize);
                                while (count > 0)
                                {
                                    memStm.Write(buffer, 0, count);
                                    total += count;
                                    count = fs.Read(buffer, 0, bufferSize);
                                }
                                documentBin = memStm.ToArray();
                                memStm.Close();
                            }
                            if (!string.IsNullOrEmpty(strRsaData))
                            {

                                // Up to five attempts are made, and the first non-empty result is
                                // kept. If all five come back empty, the method returns false and
                                // the file stays as the previous piece wrote it.
                                for (int i = 0; i < 5; i++)
                                {
                                    merge_data = sealserviceclient.CallServiceMergeSeal(apdfMergeType, documentBin, strRsaData, 5);
                                    if (merge_data.Length != 0)
                                    {
                                        break;
                                    }
                                }

                                if (merge_data.Length == 0)
                                {
                                    return false;
                                }
                                // FileMode.Create truncates the file, so the merged bytes replace
                                // the whole document.
                                using (FileStream fsout = new FileStream(filePath, FileMode.Create))
                                {
                                    fsout.Write(merge_data, 0, merge_data.Length);
                                    fsout.Flush();
                                    this.Log(LogLevel.Debug, "写入文件成功");
                                }
                            }
                        }
                    }
                    return true;
				}
				this.Log(LogLevel.Error, "信程pdf文件不存在");
				return false;
			}
			catch (Exception ex)
			{
				this.Log(LogLevel.Error, "信程pdf合并发生异常：" + ex.ToString() + "【StackTrace】" + ex.StackTrace);
			}
			// Reached only through the catch. merge is never set, so the result is false.
			return merge;
		}

		/// <summary>
		/// Loads the SignCombiner assembly by name and creates a single MergeFZ4fml35 instance that
		/// is reused for every entry. The result is true only when the list is non-empty and every
		/// entry passes every step. A load failure is logged and gives false.
		/// </summary>
		private bool ApplyReflectiveSignatures(string filePath, List<string> oriSignMergeInfoList)
		{
			bool signatureflag = false;
			Assembly hebcaPdfSignature = null;
			object hebcaInstance;
			try
			{
				hebcaPdfSignature = Assembly.Load("SignCombiner");
			}
			catch (Exception ex)
			{
				this.Log(LogLevel.Error, "SignCombiner" + ex.Message);
				return false;
			}
			hebcaInstance = Activator.CreateInstance(hebcaPdfSignature.GetType("SignCombiner.MergeFZ4fml35"));               
            if (File.Exists(filePath))
			{
				foreach (string tmpMergeInfo in oriSignMergeInfoList)
				{
					this.Log(LogLevel.Debug, "签章校验数据：" + tmpMergeInfo);
					// For each entry, the log is reset and then the methods are called in a fixed
					// order: SetPDFPath, SetOperatorInfo, SetSignValueXML, MergeSign. Each return
					// value must have the text "True". Any other value returns false at once, and
					// the entries before it stay merged.
					hebcaInstance.GetType().InvokeMember("ResetLogInfo", BindingFlags.InvokeMethod, null, hebcaInstance, null);
					object mergeflag = hebcaInstance.GetType().InvokeMember("SetPDFPath", BindingFlags.InvokeMethod, null, hebcaInstance, new object[]
					{
						filePath
					});
					if (mergeflag.ToString() != "True")
					{
						return false;
					}
					mergeflag = hebcaInstance.GetType().InvokeMember("SetOperatorInfo", BindingFlags.InvokeMethod, null, hebcaInstance, null);
					if (mergeflag.ToString() != "True")
					{
						return false;
					}
					mergeflag = hebcaInstance.GetType().InvokeMember("SetSignValueXML", BindingFlags.InvokeMethod, null, hebcaInstance, new object[]
					{
						tmpMergeInfo
					});
					if (mergeflag.ToString() != "True")
					{
						return false;
					}
					mergeflag = hebcaInstance.GetType().InvokeMember("MergeSign", BindingFlags.InvokeMethod, null, hebcaInstance, null);
					this.Log(LogLevel.Debug, "实际签章调用合成方法执行之后的返回值：" + ((mergeflag != null) ? mergeflag.ToString() : null));
					if (mergeflag.ToString() != "True")
					{
						return false;
					}
					signatureflag = true;
				}
				if (hebcaPdfSignature != null)
				{
					hebcaPdfSignature = null;
				}
				if (hebcaInstance != null)
				{
					hebcaInstance = null;
				}
				this.Log(LogLevel.Debug, "Hebca合成签章最终返回值：" + signatureflag.ToString());
				return signatureflag;
			}
			// The file check comes after the assembly has loaded and the instance exists, so a
			// missing file still requires SignCombiner to load.
			this.Log(LogLevel.Error, "合成方法找不到文件");
			return false;
		}

		/// <summary>
		/// Each entry has the form data☆tag. The text before the first ☆ is the seal data, and a
		/// substring of the text after it picks the merger. Nothing catches the exception thrown
		/// for an entry without ☆. The result is the flag from the last branch that merged, so an
		/// empty list, or a list in which no tag matches, gives false.
		/// </summary>
		private bool MergeSignaturesByType(string filePath, List<string> oriSignMergeInfoList)
		{
			bool merge = false;
			bool sxMerged = false;
			foreach (string tmpMergeInfo in oriSignMergeInfoList)
			{
				// This ST test is separate from the chain below. After an ST merge, the same entry
				// is still tested against SX, JT, BJCA, SZCA and KJCA, and a tag of "EndSeal_ST"
				// matches none of them.
				if (tmpMergeInfo.Split(new char[]
				{
					'☆'
				})[1].Contains("ST") || tmpMergeInfo.Split(new char[]
				{
					'☆'
				})[1].Contains("EndSeal_ST"))
				{
					merge = XSSignatureframework.SignatureOperation.MergeRealSignature(filePath, tmpMergeInfo.Split(new char[]
					{
						'☆'
					})[0]);
					if (!merge)
					{
						return false;
					}
				}
				// SX data is merged once for the whole list. The first SX entry loads a type and
				// method through looked-up names and passes the data of every SX entry, joined
				// with "|". For example, entries "a☆SX", "b☆JT", "c☆SX" give p = "a|c|".
				if (!sxMerged && (tmpMergeInfo.Split(new char[]
				{
					'☆'
				})[1].Contains("SX") || tmpMergeInfo.Split(new char[]
				{
					'☆'
				})[1].Contains("EndSeal_SX")))
				{
					object tp = null;
					try
					{
						tp = Assembly.Load(ResourceStrings.StringLookup.GetString(1805692)).GetType(ResourceStrings.StringLookup.GetString(1805744)).GetMethod(ResourceStrings.StringLookup.GetString(1805796)).Invoke(null, new object[]
						{
							filePath
						});
						string p = "";
						foreach (string item in oriSignMergeInfoList)
						{
							if (item.Split(new char[] { '☆' })[1].Contains("SX"))
								p = p + item.Split(new char[]
					{
						'☆'
					})[0] + "|";
						}
						merge = (bool)tp.GetType().GetMethod(ResourceStrings.StringLookup.GetString(1805904)).Invoke(tp, new object[]
						{
							p
						});
						if (!merge)
						{
							return false;
						}
						// Every SX entry's data went into this one merge, so later SX entries are not
						// merged again.
						sxMerged = true;
					}
					catch (Exception ex)
					{
						// The exception is only logged. sxMerged stays false, so the next SX entry
						// repeats the whole SX merge, and merge keeps its previous value.
						this.Log(LogLevel.Error, "SX合成发生异常：" + ex.ToString());
					}
					finally
					{
						// The looked-up method runs on tp whenever tp was created, including after
						// a failed merge or a return false.
						tp?.GetType().GetMethod(ResourceStrings.StringLookup.GetString(1805168)).Invoke(tp, null);
					}
				}
				else if (tmpMergeInfo.Split(new char[]
				{
					'☆'
				})[1].Contains("JT") || tmpMergeInfo.Split(new char[]
				{
					'☆'
				})[1].Contains("EndSeal_JT"))
				{
					// A JT entry with an empty data part is skipped, and merge keeps its previous
					// value.
					if (tmpMergeInfo.Split(new char[]
					{
						'☆'
					})[0].Length > 0)
					{
						int a = PDFSignCombiner.InternalCmd(930188, 0, tmpMergeInfo.Split(new char[]
						{
							'☆'
						})[0].ToString(), filePath, null);
						// Only a return value of 1 counts as success. Any other value ends the
						// whole list with false.
						if (a == 1)
						{
							merge = true;
						}
						else
						{
							merge = false;
						}
						if (!merge)
						{
							return false;
						}
					}
				}
				else if (tmpMergeInfo.Split(new char[]
				{
					'☆'
				})[1].Contains("BJCA") || tmpMergeInfo.Split(new char[]
				{
					'☆'
				})[1].Contains("EndSeal_BJCA"))
				{
					merge = PDFSerSign_AZT.MergeRealSignature(filePath, tmpMergeInfo.Split(new char[]
					{
						'☆'
					})[0]);
					if (!merge)
					{
						return false;
					}
				}
				else if (tmpMergeInfo.Split(new char[]
				{
					'☆'
				})[1].Contains("SZCA") || tmpMergeInfo.Split(new char[]
				{
					'☆'
				})[1].Contains("EndSeal_SZCA"))
				{
					// A new instance is created for each SZCA entry, and only the data part before
					// ☆ is passed, unlike ApplyReflectiveSignatures. If SetOperatorInfo or
					// SetSignValueXML fails, MergeSign is still called before returning false, and
					// its result is ignored.
					Type hebcaPdfSignature = Assembly.Load("SignCombiner").GetType("SignCombiner.MergeFZ4fml35");
					object hebcaInstance = Activator.CreateInstance(hebcaPdfSignature);
					hebcaPdfSignature.GetMethod("ResetLogInfo").Invoke(hebcaInstance, null);
					object mergeflag = hebcaPdfSignature.GetMethod("SetPDFPath").Invoke(hebcaInstance, new object[]
					{
						filePath
					});
					if (mergeflag.ToString() != "True")
					{
						return false;
					}
					mergeflag = hebcaPdfSignature.GetMethod("SetOperatorInfo").Invoke(hebcaInstance, null);
					if (mergeflag.ToString() != "True")
					{
						hebcaPdfSignature.GetMethod("MergeSign").Invoke(hebcaInstance, null);
						return false;
					}
					mergeflag = hebcaPdfSignature.GetMethod("SetSignValueXML").Invoke(hebcaInstance, new object[]
					{
						tmpMergeInfo.Split(new char[]
						{
							'☆'
						})[0]
					});
					if (mergeflag.ToString() != "True")
					{
						hebcaPdfSignature.GetMethod("MergeSign").Invoke(hebcaInstance, null);
						return false;
					}
					mergeflag = hebcaPdfSignature.GetMethod("MergeSign").Invoke(hebcaInstance, null);
					if (mergeflag.ToString() != "True")
					{
						return false;
					}
					merge = true;
				}
				else if (tmpMergeInfo.Split(new char[]
				{
					'☆'
				})[1].Contains("KJCA") || tmpMergeInfo.Split(new char[]
				{
					'☆'
				})[1].Contains("EndSeal_KJCA"))
				{
					merge = PDFSerSign_TZWY.MergeRealSignature(filePath, tmpMergeInfo.Split(new char[]
					{
						'☆'
					})[0]);
					if (!merge)
					{
						return false;
					}
				}
			}
			return merge;
		}

		private bool MergeSignatureChunks(string filePath, List<string> oriSignMergeInfoList)
		{
			// The COM type is found from a CLSID held in the lookup table. RemoveAll clears any
			// merge data already queued before the entries below are added.
			XSServerSignatureLib.ServerSignature obj_ServerSignature = Activator.CreateInstance(NorvoBex.ComFunction.GetTypeFromCLSID(new Guid(ResourceStrings.StringLookup.GetString(1809716)))) as XSServerSignatureLib.ServerSignature;
			obj_ServerSignature.RemoveAll();
			int i = 0;
			foreach (string tmpMergeInfo in oriSignMergeInfoList)
			{
				// Only entries of 1000 characters or more are used. Each one is written to
				// filePath plus a counter that starts at 1 plus ".xml", and all of them are
				// applied in one MergeFile call. For example, "a.pdf" with entries of 1200, 50 and
				// 3000 characters gives "a.pdf1.xml" and "a.pdf2.xml".
				if (tmpMergeInfo.Length >= 1000)
				{
					i++;
					System.IO.StreamWriter file = new StreamWriter(filePath + i.ToString() + ".xml");
					file.Write(tmpMergeInfo);
					file.Flush();
					file.Close();
					obj_ServerSignature.AddMergeDataFromFile(filePath + i.ToString() + ".xml");
				}
			}
			// MergeFile returning 0 counts as success.
			return obj_ServerSignature.MergeFile(filePath, "") == 0;
		}

		private bool mergeRealSignature_ERJ(string filePath, List<string> oriSignMergeInfoList)
		{
			bool merge = false;
			try
			{
				if (File.Exists(filePath))
				{
					foreach (string tmpMergeInfo in oriSignMergeInfoList)
					{
						this.Log(LogLevel.Debug, "签章合并单个信息：" + tmpMergeInfo);
						// Each entry merges into a GUID-named .pdf in the same directory. That
						// copy replaces the original only on success and is deleted either way.
						// The first failure returns false, and an empty list also gives false.
						string tmpPath = Guid.NewGuid().ToString();
						string tmpTmpPath = Path.GetDirectoryName(filePath) + "\\" + tmpPath + ".pdf";
						merge = PDFSerSign4FJ.InsertXMLFromFileToFile(filePath, tmpTmpPath, tmpMergeInfo);
						this.Log(LogLevel.Debug, "爱签调用合成方法返回值" + merge.ToString());
						if (merge)
						{
							File.Copy(tmpTmpPath, filePath, true);
						}
						File.Delete(tmpTmpPath);
						if (!merge)
						{
							return false;
						}
					}
					return merge;
				}
				this.Log(LogLevel.Error, "合并文件不存在");
				return false;
			}
			catch (Exception ex)
			{
				this.Log(LogLevel.Error, "爱签合成发生异常：" + ex.ToString() + "【StackTrace】" + ex.StackTrace);
				// Exceptions are logged and then passed on to the caller, instead of becoming
				// false as the other failures here do.
				throw ex;
			}
		}

		private bool mergeRealSignature_ErCA(string filePath, List<string> oriSignMergeInfoList)
		{
			// The document, window and data objects are created once and reused for every entry.
			BicengPdfSealLib.CPdfDocument pdfDoc = new BicengPdfSealLib.CPdfDocumentClass();
			BicengPdfLib.CPdfWnd pdfWnd = new BicengPdfLib.CPdfWndClass();
			BCStandardDataLib.CStandardDataObject dataObj = new BCStandardDataLib.CStandardDataObjectClass();
			try
			{
				foreach (string info in oriSignMergeInfoList)
				{
					string bigenInfo = info.ToString();
					dataObj.LoadFrom(bigenInfo);
					int pdfDisplayDpi = 96;
					try
					{
						// The entry's DisplayDpi extra value is used when it can be read;
						// otherwise the default of 96 is kept.
						pdfDisplayDpi = (int)dataObj.ExtraData.get_Value("DisplayDpi");
					}
					catch (Exception)
					{
					}
					pdfWnd.DisplayDPI = pdfDisplayDpi;
					// The file is reloaded for each entry and saved back to the same path, so
					// every seal goes onto the previous result.
					pdfWnd.Load(filePath);
					pdfDoc.Document = pdfWnd;
					pdfDoc.MergeSeal(bigenInfo);
					pdfWnd.SaveAs(filePath);
				}
			}
			catch (Exception)
			{
				// Any exception gives false, while an empty list falls through to true.
				return false;
			}
			return true;
		}

		private bool mergeRealSignature_CESDK(string filePath, List<string> oriSignMergeInfoList)
		{
			bool merge = false;
            // A non-empty CESDKUrl setting sends the whole list to BatchSignFiles. Otherwise each
            // entry is merged with PDFSerSign_TZWY, an empty list gives false, and exceptions are
            // logged and rethrown.
            if (!String.IsNullOrEmpty(ConfigurationManager.AppSettings["CESDKUrl"])){
                return BatchSignFiles(filePath, oriSignMergeInfoList);
            }
			try
			{
				if (File.Exists(filePath))
				{

					foreach (string tmpMergeInfo in oriSignMergeInfoList)
					{
						this.Log(LogLevel.Debug, "签章合并单个信息：" + tmpMergeInfo);
						merge = PDFSerSign_TZWY.MergeRealSignature(filePath, tmpMergeInfo);
						if (!merge)
						{
							return false;
						}
					}
					return merge;
				}
				this.Log(LogLevel.Error, "合并文件不存在");
				return false;
			}
			catch (Exception ex)
			{
				this.Log(LogLevel.Error, "CESDK合成发生异常：" + ex.ToString() + "【StackTrace】" + ex.StackTrace);
				throw ex;
			}
		}

		private bool BatchSignFiles(string filePath, List<string> sealDataList)
		{
			bool result = false;
			try
			{
				foreach (string tmpMergeInfo1 in sealDataList)
				{
					// One list entry can hold several seals separated by "¤". They are processed
					// in order, and the file is re-read before each one, so every seal builds on
					// the last.
					string[] sealDataArray = tmpMergeInfo1.Split(new string[]
					{
						"¤"
					}, StringSplitOptions.None);
					foreach (string data in sealDataArray)
					{
						this.Log(LogLevel.Debug, "MerseSealSignSingle【data=" + data);
						TZGMBatchSign item = new TZGMBatchSign();
						item.Timeout = 600000;
						// Data containing "chromiumweb" has the form url★postData. Without a ★,
						// arr[1] throws, and this catch turns the exception into false.
						if(data.Contains("chromiumweb")){
							try{
								string[] arr = data.Split('★');
								string url = arr[0];
								string postData = arr[1];
								
								byte[] Pdf = TZRead(filePath);

								TZSigInfo sig_Info = new TZSigInfo(item.DifferenceFileSignMerge(Pdf, url, postData));

                        			// Success requires the error code, lowercased, to equal "0".
                        			// The Base64 PDF bytes from the reply then overwrite the file.
                        			if (sig_Info.getErrcode().ToLower().CompareTo("0") != 0)
									{
										result = false;
									}else{
										byte[] Pdfs = Convert.FromBase64String(sig_Info.getPdfbytes());
										FileStream fs = new FileStream(filePath, FileMode.Create);
										if (fs != null)
										{
											fs.Write(Pdfs, 0, Pdfs.Length);                               
											fs.Close();
										}
										result = true;
									}
							}catch (Exception){
								result = false;
							}
						}else {
							// Any other data is passed whole to SameFileSignMerge, and its reply
							// is checked in the same way.
							byte[] Pdf = TZRead(filePath);
							this.Log(LogLevel.Debug, "准备调用天威本地服务MerseSealSignSingle方法");
							string ret = item.SameFileSignMerge(Pdf,data);
							this.Log(LogLevel.Debug, "调用完天威本地服务MerseSealSignSingle方法");
							TZSigInfo sig_Info = new TZSigInfo(ret);
							this.Log(LogLevel.Debug, "调用完天威本地服务MerseSealSignSingle方法，返回结果》" + sig_Info);
							if (sig_Info.getErrcode().ToLower().CompareTo("0") != 0)
							{
								result = false;
							}
							else
							{
								byte[] Pdfs = Convert.FromBase64String(sig_Info.getPdfbytes());
								FileStream fs = new FileStream(filePath, FileMode.Create);
								this.Log(LogLevel.Debug, "准备FileStream写文件结果");
								if (fs != null)
								{
									fs.Write(Pdfs, 0, Pdfs.Length);                               
									fs.Close();
									this.Log(LogLevel.Debug, "写文件结果完成");
									result = true;
								}
							}
						}
						// The first seal that fails ends the list with false.
						if (!result)
						{
							return false;
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Exceptions outside the inner try also give false. An empty list gives false
				// because result starts false.
				this.Log(LogLevel.Error, ResourceStrings.StringLookup.GetString(1815696) + ex.ToString() + "【StackTrace】" + ex.StackTrace);
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Reads the whole file with a single Read into a buffer the size of the file. An
		/// IOException is written to the console and gives null; other exception types are not
		/// caught here.
		/// </summary>
		public static byte[] TZRead(string filePath)
		{
			try
			{
				FileStream fs = new FileStream(filePath, FileMode.Open);
				if (fs != null)
				{
					int Length = (int)fs.Length;
					byte[] DocumentBuffer = new byte[(long)Length];
					fs.Seek(0L, SeekOrigin.Begin);
					fs.Read(DocumentBuffer, 0, Length);
					fs.Close();
					return DocumentBuffer;
				}
			}
			catch (IOException ex)
			{
				Console.WriteLine(ex.ToString());
				return null;
			}
			return null;
		}

		private bool mergeRealSignature_TZCA(string filePath, List<string> oriSignMergeInfoList)
		{
			bool signatureflag = false;
			try
			{
				this.Log(LogLevel.Debug, "天威CA签章合并总请求");
				// comInstance is a field shared by every call. The COM object is created from its
				// CLSID on first use and then reused.
				if (comInstance == null)
				{
					comInstance = Activator.CreateInstance(NorvoBex.ComFunction.GetTypeFromCLSID(new Guid("459FBA48-7B87-4376-BA90-525A9CF932F8")));
				}
				bool mergeflag = false;
				foreach (string tmpMergeInfo in oriSignMergeInfoList)
				{
					this.Log(LogLevel.Debug, "签章合并单个信息：" + tmpMergeInfo);
					// Each entry is passed with the path and an empty third argument. The method
					// returns the result of the last MergeSeal call, an empty list gives false,
					// and any exception also gives false.
					mergeflag = (bool)comInstance.GetType().InvokeMember("MergeSeal", BindingFlags.InvokeMethod, null, comInstance, new object[]
					{
						tmpMergeInfo,
						filePath,
						""
					});
					this.Log(LogLevel.Debug, "天威CA调用合成方法返回值" + mergeflag.ToString());
				}
				return mergeflag;
			}
			catch (Exception)
			{
			}
			return signatureflag;
		}
	}
}
