/*
 * Nested document types of EpDocShowCtl that emit the browser script and markup used to show and
 * seal a PDF, plus server-side helpers that read seal images. PDF149 and PDF180 both take their
 * object markup from the shared SealViewerSkeleton and return empty open and close scripts. They
 * differ in FunctionScript: PDF149 wires property-change handlers onto hidden fields, while PDF180
 * binds page elements to globals named after the control ID and builds result and check callback
 * objects. Most generated names carry the parent.ID prefix, which keeps the element handles of
 * several controls apart. PDF180 reads seal images through one hosted ActiveX tool and falls back
 * to a second one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using log4net;
using Alvorio.ZTB.WebControls;
using System.Text;
using System.Web;
using System.Web.UI.WebControls;

namespace Alvorio.ZTB.WebControls
{
	/// <summary>
	/// EpDocShowCtl 的摘要说明。
	/// </summary>
	public partial class EpDocShowCtl : WebControl
	{
		public partial class PDF200:AbstractDoc,IDocumentSealable,IPdf
		{
			public bool IsH5 = false;
			private string sealState = String.Empty;
		}
		public partial class PDF146:AbstractDoc,IPdf
		{
			/// <summary>
			/// Builds a new two-entry map on every call, with each key equal to its value
			/// ("SignName" and "Time"), so a caller can change its copy without affecting later
			/// calls.
			/// </summary>
			public Dictionary<string, string> T_PDFSignInfo()
			{
				Dictionary<string, string> reVal = new Dictionary<string, string>();
				reVal.Add("SignName", "SignName");
				reVal.Add("Time", "Time");
				return reVal;
			}

			/// <summary>
			/// Returns an empty string for any license string, including null, because the argument
			/// is never read.
			/// </summary>
			public string GetQZEndTime(string strLic)
			{
				return "";
			}
		}
		/// <summary>
		/// PDF display variant whose script output is the IE property-change wiring in
		/// FunctionScript. Its object is the HTML5 seal viewer's page skeleton, open and close scripts
		/// are empty, and seal images come from the local seal collection.
		/// </summary>
		public class PDF149:AbstractDoc,IPdf
		{
			/// <summary>
			/// Passes the width and height through unchanged to SealViewerSkeleton, so this
			/// variant's object markup is the same as PDF180's.
			/// </summary>
			public override string CreateObjScript(EpDocShowCtl parent, Unit Width, Unit Height)
			{
				
				return SealViewerSkeleton(parent, Width, Height);

			}

			public override string InitScript(EpDocShowCtl parent)
			{
				string js = new StringBuilder().ToString().Replace(OperateRevMarkInputJS, OperateRevMarkInputJS_v161216).Replace("OperateObj", "OperateObj161216");
				return js;
			}

			/// <summary>
			/// Both the open and the close script are empty for this variant, the same as in
			/// PDF180.
			/// </summary>
			public override string OpenScript()
			{
				return "";
			}

			public override string CloseScript()
			{
				return "";
			}

			/// <summary>
			/// Returns an empty string whatever parent is passed. It is not an override.
			/// </summary>
			public string SignEvent(EpDocShowCtl parent)
			{
				return "";
			}

			/// <summary>
			/// Emits one handler assignment per hidden field. Each handler first checks that the
			/// page global parentObj is this control's _mainDiv, so when several controls share a
			/// page only the active one reacts. For example, with parent.ID "Doc1" the DocOpen line
			/// becomes Doc1_DocOpen.onpropertychange = function(){if(parentObj ==
			/// document.getElementById("Doc1_mainDiv")){InitSignCtl();InitCtrlForUsed();};};
			/// </summary>
			public override string FunctionScript(EpDocShowCtl parent)
			{
			    StringBuilder sbFun = new StringBuilder();

			    // Removes the _SealCtl element by rewriting its parent's innerHTML with that
			    // element's outerHTML replaced by an empty string. As a result the sibling
			    // elements are also re-created from markup.
			    sbFun.AppendLine(parent.ID + @"_SealName.onpropertychange = function(){if(parentObj == document.getElementById(""" + parent.ID + @"_mainDiv"")){document.getElementById(""" + parent.ID + @"_SealCtl"").parentNode.innerHTML = document.getElementById(""" + parent.ID + @"_SealCtl"").parentNode.innerHTML.replace(document.getElementById(""" + parent.ID + @"_SealCtl"").outerHTML,"""");};};");
			    // Changes to DocOpen, AuthCode, IsSigned, IsCertField and IsCertSealed all trigger
			    // the same re-initialisation: InitSignCtl first, then InitCtrlForUsed.
			    sbFun.AppendLine(parent.ID + @"_DocOpen.onpropertychange = function(){if(parentObj == document.getElementById(""" + parent.ID + @"_mainDiv"")){InitSignCtl();InitCtrlForUsed();};};");
			    sbFun.AppendLine(parent.ID + @"_AuthCode.onpropertychange = function(){if(parentObj == document.getElementById(""" + parent.ID + @"_mainDiv"")){InitSignCtl();InitCtrlForUsed();};};");
			    sbFun.AppendLine(parent.ID + @"_IsSigned.onpropertychange = function(){if(parentObj == document.getElementById(""" + parent.ID + @"_mainDiv"")){InitSignCtl();InitCtrlForUsed();};};");
			    sbFun.AppendLine(parent.ID + @"_IsCertField.onpropertychange = function(){if(parentObj == document.getElementById(""" + parent.ID + @"_mainDiv"")){InitSignCtl();InitCtrlForUsed();};};");
			    sbFun.AppendLine(parent.ID + @"_IsCertSealed.onpropertychange = function(){if(parentObj == document.getElementById(""" + parent.ID + @"_mainDiv"")){InitSignCtl();InitCtrlForUsed();};};");
			    // Reads both coordinates when the event fires. A script that sets both fields
			    // should therefore set Aiy before Aix, or doActionx sees the old Aiy.
			    sbFun.AppendLine(parent.ID + @"_Aix.onpropertychange = function(){if(parentObj == document.getElementById(""" + parent.ID + @"_mainDiv"")){doActionx(" + parent.ID + @"_Aix.value, "+ parent.ID +@"_Aiy.value);};};");
			    // Clears every placed seal before re-initialising, so the sign control starts from
			    // an empty state.
			    sbFun.AppendLine(parent.ID + @"_ClsSeals.onpropertychange = function(){if(parentObj == document.getElementById(""" + parent.ID + @"_mainDiv"")){ClearAllSeal();InitSignCtl();InitCtrlForUsed();};};");
			    // Copies the current selection into the page global strSignSealType, which other
			    // page functions read.
			    sbFun.AppendLine(parent.ID + @"_SignType.onpropertychange = function(){if(parentObj == document.getElementById(""" + parent.ID + @"_mainDiv"")){strSignSealType = getSelectedSignType();};};");
			    // Applies the page index to SealCtl.PageNo through parseInt after a 100 ms timer.
			    // When the field holds the compared index string, ShowCtrlForUseID also runs.
			    sbFun.AppendLine(parent.ID + @"_CurrPageIndex.onpropertychange = function(){if(parentObj == document.getElementById(""" + parent.ID + @"_mainDiv"")){setTimeout(function(){SealCtl.PageNo = parseInt(" + parent.ID + @"_CurrPageIndex.value);if(" + parent.ID + @"_CurrPageIndex.value == '-1'){SealCtl.ShowCtrlForUseID();};}, 100);};}");
			    sbFun.AppendLine(parent.ID + @"_CurrPageIndex.onpropertychange = function(){if(parentObj == document.getElementById(""" + parent.ID + @"_mainDiv"")){setTimeout(function(){SealCtl.PageNo = parseInt(" + parent.ID + @"_CurrPageIndex.value);if(" + parent.ID + @"_CurrPageIndex.value == '-1'){SealCtl.ShowCtrlForUseID();};}, 100);};}");
			    sbFun.AppendLine(parent.ID + @"_CurrPageIndex.onpropertychange = function(){if(parentObj == document.getElementById(""" + parent.ID + @"_mainDiv"")){setTimeout(function(){SealCtl.PageNo = parseInt(" + parent.ID + @"_CurrPageIndex.value);if(" + parent.ID + @"_CurrPageIndex.value == '0'){SealCtl.ShowCtrlForUseID();};}, 100);};}");
			    // A SealEvent change runs the same doActionx call as an Aix change, again reading
			    // both coordinate fields at event time.
			    sbFun.AppendLine(parent.ID + @"_SealEvent.onpropertychange = function(){if(parentObj == document.getElementById(""" + parent.ID + @"_mainDiv"")){doActionx(" + parent.ID + @"_Aix.value, "+ parent.ID +@"_Aiy.value);};};");
			    // Runs as soon as the script executes, so the _SealCtl element must already be in
			    // the page. attachEvent is the legacy event API of older Internet Explorer.
			    sbFun.AppendLine(@"document.getElementById(""" + parent.ID + @"_SealCtl"").attachEvent(""onDocOpened"", onLoad0);");
			    sbFun.AppendLine(parent.ID + @"_CurrPageIndex.onpropertychange = function(){if(parentObj == document.getElementById(""" + parent.ID + @"_mainDiv"")){setTimeout(function(){SealCtl.PageNo = parseInt(" + parent.ID + @"_CurrPageIndex.value);if(" + parent.ID + @"_CurrPageIndex.value == '0'){SealCtl.ShowCtrlForUseID();};}, 100);};}");

				return sbFun.ToString();
			}

			/// <summary>
			/// Returns a new, empty builder on every call.
			/// </summary>
			public StringBuilder CreateJSObject()
			{
				return new StringBuilder();
			}

			/// <summary>
			/// Returns false for any path. The file is never opened.
			/// </summary>
			public bool HasSeal(string PDFPath)
			{
				return false;
			}

			/// <summary>
			/// Loads a seal collection from strSealPath and joins the Base64 images at indexes 0, 1
			/// and 2. The idx and strLicenseKey arguments are not read. Any exception inside the
			/// try block makes the method return an empty string.
			/// </summary>
			public string GetImgStr( int idx, string strLicenseKey)
			{
				Activator.CreateInstance(NorvoBex.ComFunction.GetTypeFromCLSID(new Guid("00000000-0000-0000-0000-000000000000")));
				string strSealPath = string.Empty;
				try{
					strSealPath = "";
					UCAPICOMLib.CertificateCollectionXClass sealCollection = new UCAPICOMLib.CertificateCollectionXClass();
					// A nonzero LoadSeal result is reported in a message box, and execution then
					// continues to the size check instead of returning.
					if (sealCollection.LoadSeal(strSealPath) != 0){
						System.Windows.Forms.MessageBox.Show("读取印章失败！");
					}
					// A count of zero or less also only shows a message. The GetAtSeal calls that
					// follow decide the outcome, and any exception they throw lands in the catch
					// block.
					if (sealCollection.SealSize <= 0){
						System.Windows.Forms.MessageBox.Show("未找到印章！");
					}
					UCAPICOMLib.SealClass seal0 = (UCAPICOMLib.SealClass)sealCollection.GetAtSeal(0);
					UCAPICOMLib.SealClass seal1 = (UCAPICOMLib.SealClass)sealCollection.GetAtSeal(1);
					UCAPICOMLib.SealClass seal2 = (UCAPICOMLib.SealClass)sealCollection.GetAtSeal(2);
					// For images "AAA", "BBB" and "CCC" the result is
					// "Seal0:AAA|Seal1:BBB|Seal2:CCC".
					return "Seal0:" + seal0.getImageBase64() + "|Seal1:" + seal1.getImageBase64() + "|Seal2:" + seal2.getImageBase64();
				}catch (Exception){
					return "";
				}
			}

			/// <summary>
			/// Always throws NotSupportedException, so this variant cannot be used for signature
			/// checks.
			/// </summary>
			public bool SignCheck(string pdfPath, string pin, string LicenseKey)
			{
				throw new NotSupportedException();
			}

			public string GetQZEndTime(string strLic)
			{
				return "";
			}
		}
		/// <summary>
		/// PDF display variant whose FunctionScript installs an innerText shim and a
		/// document-download helper, then binds globals and callback objects around the seal
		/// control. Seal images are read through ActiveX tools hosted on the server.
		/// </summary>
		public class PDF180:AbstractDoc,IPdf
		{
			 /// <summary>
			 /// Uses the same SealViewerSkeleton markup as PDF149, with width and height passed
			 /// through unchanged.
			 /// </summary>
			 public override string CreateObjScript(EpDocShowCtl parent, Unit Width, Unit Height)
			{
				
				return SealViewerSkeleton(parent, Width, Height);

			}

			public override string InitScript(EpDocShowCtl parent)
			{
				string js = new StringBuilder().ToString().Replace(OperateRevMarkInputJS, OperateRevMarkInputJS_v161216).Replace("OperateObj", "OperateObj161216");
				return js;
			}

			public override string OpenScript()
			{
				return "";
			}

			public override string CloseScript()
			{
				return "";
			}

			public string SignEvent(EpDocShowCtl parent)
			{
				return "";
			}
			/// <summary>
			/// The emitted script runs once at top level. Element lookups use the parent.ID prefix,
			/// so the page must already contain elements with the same prefixed IDs; a missing one
			/// gives null (getElementById) or undefined ($jq(...)[0]).
			/// </summary>
			public override string FunctionScript(EpDocShowCtl parent)
			{
				StringBuilder sbFun = new StringBuilder();
				// Where addEventListener exists, innerText on every element becomes an accessor
				// over textContent. Reading returns the raw text, and writing replaces all child
				// nodes with one text node.
				sbFun.AppendLine("if (window.addEventListener) {");
				sbFun.AppendLine("        Object.defineProperty(Element.prototype, 'innerText', {");
				sbFun.AppendLine("            get() {");
				sbFun.AppendLine("                return this.textContent;");
				sbFun.AppendLine("            },");
				sbFun.AppendLine("            set(value) {");
				sbFun.AppendLine("                this.textContent = value;");
				sbFun.AppendLine("                return value;");
				sbFun.AppendLine("            }");
				sbFun.AppendLine("        });");
				sbFun.AppendLine("    };");
				// These globals carry no prefix, so when several controls are on one page, the
				// control whose script runs last owns ocxParentId and parentObj.
				sbFun.AppendLine("ocxParentId = '" + parent.ID + "_OcxBodyDiv';");
				sbFun.AppendLine("console.log(" + parent.ID + "_OcxBodyDiv);");
				sbFun.AppendLine("parentObj = document.getElementById('" + parent.ID + "_OcxBodyDiv');");
				// getCookie is a page function. If the cookie is absent, SealPositionPreview gets
				// whatever getCookie returns for a missing name.
				sbFun.AppendLine("SealPositionPreview=getCookie(\"Cookie_SealPositionPreview\");");
				sbFun.AppendLine("signername = '';");
				// Chooses a HebcaSvsClient object by browser detection. The branches create an
				// ActiveX object, an object element with a classid, or an XSSignatureframework
				// control; one branch first inserts a zero-size plugin embed. The helper then
				// creates a reader sign object, initialises it, opens the page global OFDUrl and
				// returns the downloaded document data.
				sbFun.AppendLine("DwFileToBase64 = function(){");
				sbFun.AppendLine("        var HebcaSvsClient;");
				sbFun.AppendLine("        if(navigator.userAgentData.brands.map(brand => brand.brand).join('').indexOf('Google Chrome') != -1) {");
				sbFun.AppendLine("            if (\"ActiveXObject\" in window){");
				sbFun.AppendLine("                HebcaSvsClient = new ActiveXObject(\"HebcaSvsClient.HebcaSvsWeb\");");
				sbFun.AppendLine("            } else if (window.document.documentMode) {");
				sbFun.AppendLine("                var objElement = document.createElement(\"object\");");
				sbFun.AppendLine("                objElement.setAttribute(\"classid\", \"clsid:6C37016E-72BA-4A5E-9FAA-0A5C3108F5A2\");");
				sbFun.AppendLine("                objElement.setAttribute(\"id\", \"HebcaSvsClient_\"+new Date().getTime());");
				sbFun.AppendLine("                document.body.appendChild(objElement);");
				sbFun.AppendLine("                HebcaSvsClient = objElement;");
				sbFun.AppendLine("            } else {");
				sbFun.AppendLine("                HebcaSvsClient = new XSSignatureframework.XSSignatureframeworkCtrl();");
				sbFun.AppendLine("            }");
				sbFun.AppendLine("        } else if(window.ActiveXObject || 'ActiveXObject' in window) {");
				sbFun.AppendLine("            HebcaSvsClient = new ActiveXObject(\"HebcaSvsClient.HebcaSvsWeb\");");
				sbFun.AppendLine("        } else if(navigator.userAgent.indexOf(\"Firefox\") > -1 && navigator.userAgent.indexOf(\"Edg\") < 0) {");
				sbFun.AppendLine("            HebcaSvsClient = new XSSignatureframework.XSSignatureframeworkCtrl();");
				sbFun.AppendLine("        } else if(navigator.userAgent.indexOf(\"Safari\") > -1 && navigator.userAgent.indexOf(\"Chrome\") < 0) {");
				// The embed is zero by zero pixels and is added at the end of body, so the plugin
				// loads without taking up any layout space.
				sbFun.AppendLine("            var embedObj = document.createElement(\"embed\");");
				sbFun.AppendLine("            embedObj.type = \"application/xs-safari-plugin-for-hebca\";");
				sbFun.AppendLine("            embedObj.width = \"0\";");
				sbFun.AppendLine("            embedObj.height = \"0\";");
				sbFun.AppendLine("            document.body.insertBefore(embedObj, null);");
				sbFun.AppendLine("            HebcaSvsClient = new XSSignatureframework.XSSignatureframeworkCtrl();");
				sbFun.AppendLine("        }");
				// OFDUrl is not defined here and must be set on the page before DwFileToBase64 is
				// called.
				sbFun.AppendLine("        var OFD = HebcaSvsClient.CreateSignObject(\"topwinPdfReader.pdfReader\");");
				sbFun.AppendLine("        OFD.SDKInit();");
				sbFun.AppendLine("        OFD.AXOpenPDF(OFDUrl);");
				sbFun.AppendLine("        return OFD.AXDownloadOFDData();");
				sbFun.AppendLine("}");
				// $jq('#id')[0] unwraps the raw DOM element. Note that the _mainDiv global is
				// bound to the element with the _mc suffix, not to one named _mainDiv.
				sbFun.AppendLine(parent.ID + "_OcxBodyDiv= $jq('#" + parent.ID + "_OcxBodyDiv')[0];");
				sbFun.AppendLine(parent.ID + "_SealDiv = $jq('#" + parent.ID + "_SealDiv')[0];");
				sbFun.AppendLine(parent.ID + "_mainDiv = $jq('#" + parent.ID + "_mc')[0];");
				sbFun.AppendLine(parent.ID + "_pg = $jq('#" + parent.ID + "_pg')[0];");
				sbFun.AppendLine(parent.ID + "_pdfImg = $jq('#" + parent.ID + "_pdfImg')[0];");
				sbFun.AppendLine(parent.ID + "_pdfImg0 = $jq('#" + parent.ID + "_pdfImg0')[0];");
				sbFun.AppendLine(parent.ID + "_toggleBtn = $jq('#" + parent.ID + "_toggleBtn')[0];");
				sbFun.AppendLine(parent.ID + "_sealDemoDiv = $jq('#" + parent.ID + "_sealDemoDiv')[0];");
				sbFun.AppendLine(parent.ID + "_picker = $jq('#" + parent.ID + "_picker')[0];");
				// Emitted after the $jq bindings because the event hooks assigned next need the
				// handle to exist.
				sbFun.AppendLine(parent.ID + "_SealCtl = document.getElementById('" + parent.ID + "_SealCtl');");
				// The handler refers to _Result, which is created further down. This works because
				// the handler runs only after the whole script has finished.
				sbFun.AppendLine(parent.ID + "_SealCtl.DocSignEvent=function(resp){console.log('HBCAPDFSEALOCX CreateSignedFile SUCCESS');" + parent.ID + "_Result.SignCompleted.call(" + parent.ID + "_Result);};");
				sbFun.AppendLine(parent.ID + "_SealCtl.DocSealCatchEvent=function(resp){console.log('HBCAPDFSEALOCX CreateSignedFile CANCEL');};");
				// Runs once for each of resp.ResultCount results. Each pass logs validity,
				// overwrites _Check with that signer's name (or '未知' when the name is null or
				// empty) and time, then calls SignCheckCompleted. With two signatures the callback
				// fires twice, and the second call sees the second signer. The getters are read as
				// properties, not called.
				sbFun.AppendLine(parent.ID + "_SealCtl.DocSealCheckEvent=function(resp){for (let i = 0; i < resp.ResultCount; i++) {console.log(resp.getResult(i).IsValid ? 'valid' : 'not valid '+resp.getResult(i).getErrorCode +\":\"+resp.getResult(i).getErrorDesc);" + parent.ID + "_Check.strGroupSignerID = '';" + parent.ID + "_Check.strGroupSignerName = (resp.getResult(i).getSignerName == null || resp.getResult(i).getSignerName == '') ? '未知':(resp.getResult(i).getSignerName) ;" + parent.ID + "_Check.msgTime = resp.getResult(i).getSignerTime; " + parent.ID + "_Check.SignCheckCompleted.call(" + parent.ID + "_Check);}};" );
				sbFun.AppendLine(parent.ID + "_SealCtl.SealClick = " + parent.ID + "_SealCtlSeelClick;");
				sbFun.AppendLine(parent.ID + "_SealMgrObj = document.getElementById('" + parent.ID + "_SealMgrObj');");
				// Has no prefix, like ocxParentId, so with several controls SealMgr refers to the
				// one created last.
				sbFun.AppendLine("var SealMgr = " + parent.ID + "_SealMgrObj;");
				sbFun.AppendLine("var def_SignType='';");
				sbFun.AppendLine(parent.ID + "_Meta = document.getElementById('" + parent.ID + "_Meta');");
				sbFun.AppendLine(parent.ID + "_Meta.OnListSelectChange = " + parent.ID + "_Meta_OnListSelectChange;");
				sbFun.AppendLine(parent.ID + "_PenSize = document.getElementById('" + parent.ID + "_PenSize');");
				sbFun.AppendLine(parent.ID + "_PenColor = document.getElementById('" + parent.ID + "_PenColor');");
				sbFun.AppendLine("_TopRVProc = '" + parent.ID + "_TopRVProc';");
				// A plain object that carries the sign result. A caller registers a function
				// through callback(fn), and SignCompleted calls it with this bound to _Result. If
				// nothing is registered, completion does nothing. setResult stores its value into
				// the getResult field.
				sbFun.AppendLine(parent.ID + "_Result= new Object();");
				sbFun.AppendLine(parent.ID + "_Result.Tip = '';");
				sbFun.AppendLine(parent.ID + "_Result.strDateFrom1970InBase64 = '';");
				sbFun.AppendLine(parent.ID + "_Result.getResult = ''");
				sbFun.AppendLine(parent.ID + "_Result.RevocationInfoBase64 = '';");
				sbFun.AppendLine(parent.ID + "_Result.GetRevocationInfoBase64 = function () {  return this.RevocationInfoBase64 ;};");
				sbFun.AppendLine(parent.ID + "_Result.setResult = function(receivedResult) {this.getResult = receivedResult;};");
				sbFun.AppendLine(parent.ID + "_Result.Callback = undefined;");
				sbFun.AppendLine(parent.ID + "_Result.callback = function(callback) {" + parent.ID + "_Result.Callback = callback;};");
				sbFun.AppendLine(parent.ID + "_Result.SignCompleted = function() {if (" + parent.ID + "_Result.Callback != undefined) {" + parent.ID + "_Result.Callback.call(" + parent.ID + "_Result);};};");
				// Follows the same pattern as _Result, but for signature checks: DocSealCheckEvent
				// fills its signer fields before SignCheckCompleted calls the registered function.
				sbFun.AppendLine(parent.ID + "_Check = new Object();");
				sbFun.AppendLine(parent.ID + "_Check.getResult = '';");
				sbFun.AppendLine(parent.ID + "_Check.strGroupSignerID = '';");
				sbFun.AppendLine(parent.ID + "_Check.strGroupSignerName = '';");
				sbFun.AppendLine(parent.ID + "_Check.msgTime = '';");
				sbFun.AppendLine(parent.ID + "_Check.Callback = undefined;");
				sbFun.AppendLine(parent.ID + "_Check.setResult = function(receivedResult) {this.getResult = receivedResult;};");
				sbFun.AppendLine(parent.ID + "_Check.callback = function(callback) {" + parent.ID + "_Check.Callback = callback;};");
				sbFun.AppendLine(parent.ID + "_Check.SignCheckCompleted = function() {if (" + parent.ID + "_Check.Callback != undefined) {" + parent.ID + "_Check.Callback.call(" + parent.ID + "_Check);}}");
				// observer is a page global. GetRevPos returns whatever its takeRecords call
				// yields at the moment it is called.
				sbFun.AppendLine("SealMgr.GetRevPos = function(){return observer.takeRecords();}");
				sbFun.AppendLine(parent.ID + "_ImgPath = document.getElementById('" + parent.ID + "_ImgPath');");
				sbFun.AppendLine(parent.ID + "_IsSigned = document.getElementById('" + parent.ID + "_IsSigned');");
				sbFun.AppendLine(parent.ID + "_IsCertSealed= document.getElementById('" + parent.ID + "_IsCertSealed');");
				sbFun.AppendLine(parent.ID + "_IsCertField = document.getElementById('" + parent.ID + "_IsCertField');");
				sbFun.AppendLine(parent.ID + "_DateForSign = document.getElementById('" + parent.ID + "_DateForSign');");
				sbFun.AppendLine(parent.ID + "_AuthCode = document.getElementById('" + parent.ID + "_AuthCode');");
				sbFun.AppendLine(parent.ID + "_SealEvent = document.getElementById('" + parent.ID + "_SealEvent');");
				sbFun.AppendLine(parent.ID + "_DocOpen = document.getElementById('" + parent.ID + "_DocOpen');");
				sbFun.AppendLine(parent.ID + "_SealPosition = document.getElementById('" + parent.ID + "_SealPosition');");
				sbFun.AppendLine(parent.ID + "_Formater = document.getElementById('" + parent.ID + "_Formater');");
				// Gives the seal control the ID string of its body container rather than a CSS
				// class name.
				sbFun.AppendLine(parent.ID + "_SealCtl.MainCssName = '" + parent.ID + "_OcxBodyDiv';");
				sbFun.AppendLine(parent.ID + "_Aix = document.getElementById('" + parent.ID + "_Aix');");
				sbFun.AppendLine(parent.ID + "_Aiy = document.getElementById('" + parent.ID + "_Aiy');");
				sbFun.AppendLine(parent.ID + "_XMIN = document.getElementById('" + parent.ID + "_XMIN');");
				sbFun.AppendLine(parent.ID + "_YMIN = document.getElementById('" + parent.ID + "_YMIN');");
				sbFun.AppendLine(parent.ID + "_XMAX = document.getElementById('" + parent.ID + "_XMAX');");
				sbFun.AppendLine(parent.ID + "_YMAX = document.getElementById('" + parent.ID + "_YMAX');");
				sbFun.AppendLine(parent.ID + "_CurrPageIndex = document.getElementById('" + parent.ID + "_CurrPageIndex');");
				sbFun.AppendLine(parent.ID + "_SignType = document.getElementById('" + parent.ID + "_SignType');");
				sbFun.AppendLine(parent.ID + "_SealName = document.getElementById('" + parent.ID + "_SealName');");
				sbFun.AppendLine(parent.ID + "_LicenseKey = document.getElementById('" + parent.ID + "_LicenseKey');");
				sbFun.AppendLine(parent.ID + "_LogoOnOff = document.getElementById('" + parent.ID + "_LogoOnOff');");
				sbFun.AppendLine(parent.ID + "_TDateOnOff = document.getElementById('" + parent.ID + "_TDateOnOff');");
				sbFun.AppendLine(parent.ID + "_Tip = document.getElementById('" + parent.ID + "_Tip');");
				sbFun.AppendLine(parent.ID + "_Favor = document.getElementById('" + parent.ID + "_Favor');");
				sbFun.AppendLine(parent.ID + "_Revision = document.getElementById('" + parent.ID + "_Revision');");
				sbFun.AppendLine(parent.ID + "_FormBase64 = document.getElementById('" + parent.ID + "_FormBase64');");
				sbFun.AppendLine(parent.ID + "_ClsSeals = document.getElementById('" + parent.ID + "_ClsSeals');");
				sbFun.AppendLine(parent.ID + "_ImgCnt = document.getElementById('" + parent.ID + "_ImgCnt');");
				return sbFun.ToString();
			}

			public StringBuilder CreateJSObject()
			{
				return new StringBuilder();
			}

			public bool HasSeal(string PDFPath)
			{
				return false;
			}

			/// <summary>
			/// Hosts the viewer control on a new Form between BeginInit and EndInit, so the ActiveX
			/// control is initialised before ReadSealInfoBase64 is called. Any failure returns an
			/// empty string, and the finally block disposes the viewer on both paths. The idx and
			/// strLicenseKey arguments are not read.
			/// </summary>
			public string GetImgStrTZWY( int idx, string strLicenseKey)
			{
				AxTZPDFViewerLib.AxTZPDFViewer AxTZPDFViewer1 = null;
				try{
					AxTZPDFViewer1 = new AxTZPDFViewerLib.AxTZPDFViewer();
					(AxTZPDFViewer1).BeginInit();
					System.Windows.Forms.Form f = new System.Windows.Forms.Form();
					f.Controls.Add(AxTZPDFViewer1);
					(AxTZPDFViewer1).EndInit();
					return AxTZPDFViewer1.ReadSealInfoBase64();
				}catch (Exception){
					return "";
				}finally{
					if (AxTZPDFViewer1 != null) AxTZPDFViewer1.Dispose();
				}
			}

			/// <summary>
			/// Reads the serial port from the JLCKXH app setting, defaulting to 1002 when the
			/// setting is missing or empty. It hosts AxEpH5Tool on a Form and asks it for image
			/// data. An empty result or any exception falls back to GetImgStrTZWY. For example,
			/// JLCKXH="abc" makes Convert.ToInt32 throw a FormatException, which is caught and
			/// sends the call to the fallback. Disposing the Form in the finally block also
			/// disposes the hosted tool.
			/// </summary>
			public string GetImgStr(  int idx, 	 string strLicenseKey)
			{
				string strJLCKXH=System.Configuration.ConfigurationManager.AppSettings["JLCKXH"];//硬件锁接口串口号
				if (string.IsNullOrEmpty(strJLCKXH)){
					strJLCKXH="1002";
				}
				string retJpg="";
				AxEpH5ToolLib.AxEpH5Tool h5Tool;
				System.Windows.Forms.Form f = null;
				try{
					h5Tool = new AxEpH5ToolLib.AxEpH5Tool();
					f = new System.Windows.Forms.Form();
					((System.ComponentModel.ISupportInitialize)(h5Tool)).BeginInit();
					f.Controls.Add(h5Tool);
					((System.ComponentModel.ISupportInitialize)(h5Tool)).EndInit();
					retJpg=h5Tool.ReadImgData(Convert.ToInt32(strJLCKXH),strLicenseKey);
					if (string.IsNullOrEmpty(retJpg)){
						retJpg = GetImgStrTZWY(idx,strLicenseKey);
					}
					return retJpg;
				}catch (Exception){
					retJpg = GetImgStrTZWY(idx,strLicenseKey);
					return retJpg;
				}finally{
					if (f!=null) f.Dispose();
					f=null;
				}

			}

			/// <summary>
			/// Always throws NotSupportedException, as PDF149 does, so this variant cannot check
			/// signatures.
			/// </summary>
			public bool SignCheck(string pdfPath, string pin, string LicenseKey)
			{
				throw new NotSupportedException();
			}

			/// <summary>
			/// Returns an empty string for any license argument.
			/// </summary>
			public string GetQZEndTime(string strLic)
			{
				return "";
			}
		}
	}

}
