/*
 * Builds the client-side markup and script that a page embeds to let a user pick a certificate,
 * capture a handwritten signature and sign data. The base-class flag IsIEBrowser splits every
 * method into two paths. IE gets an ActiveX object element plus a helper that recreates it. Other
 * browsers get a script include and inline script that drive the BJCA_AIO client runtime. For the
 * non-IE path a page needs both the EpClientJS4JS include and the EpClientJS script, since the
 * inline script calls into the included library.
 */
using System.Configuration;
using System.Text;
using System.Web;

namespace App.Scripting
{
    internal class ClientScriptProvider : CaVendor254.CaVendor254Backend
    {
        public override int CAType()
        {
            return 287;
        }

        public override bool URLProtocolSupport
        {
            get
            {
                return false;
            }
        }

        public override StringBuilder EpClientJS()
        {
            StringBuilder sb = new StringBuilder();
            // The IE branch emits only the Certificate variable and initCertObject; the
            // commented-out lines inside the string are passed to the page unchanged.
            if (IsIEBrowser)
            {
                sb.AppendLine(@"         // <!-- BJCATest.js（引用BJCA证书浏览框选择证书必须的方法包） -->");
                sb.AppendLine(@"         // 调用前必须初始化证书对象，初始化方法为：initCertObject(objId)；");
                sb.AppendLine(@"         //var welveLioObvj = document.getElementById; //new ActiveXObject('CAPISvr.Certificate');");
                sb.AppendLine(@"         //welveLioObvj.OpenDefaultStore();");
                sb.AppendLine(@"         //welveLioObvj.SetCertByFilterNew(6, '2.16.156.10011.2.1.1.36');");
                sb.AppendLine(@"         //var sSubjectDN = welveLioObvj.SubjectDN;// 证书内容");
                sb.AppendLine(@"         //var Signature =  welveLioObvj.Sign('@xzcase.Get_SignContent()');// 签名");

                sb.AppendLine(@"              var Certificate;");
                sb.AppendLine(@"              function initCertObject(objId)");
                sb.AppendLine(@"                {");
                sb.AppendLine(@"                var obj;");
                // initCertObject first removes the node passed in and the element currently held
                // in Certificate, then creates a fresh object element, appends it to the body and
                // stores it back in Certificate, so each call replaces the previous element rather
                // than adding another.
                sb.AppendLine(@"                objId.removeNode(true);");
                sb.AppendLine(@"                Certificate.removeNode(true);");
                sb.AppendLine(@"            		if (window.ActiveXObject)");
                sb.AppendLine(@"            		{");
                sb.AppendLine(@"            			obj = document.createElement('<object id=""TempOcx"" classid=""clsid:655B3737-8436-4095-A04B-F3CB2B8CEA51"" VIEWASTEXT></object>');");
                sb.AppendLine(@"            		}");
                sb.AppendLine(@"            		else");
                sb.AppendLine(@"            		{");
                sb.AppendLine(@"            			obj = document.createElement('<object id=""TempOcx"" type=""application/x-pki-handwrite-activex5.0"" clsid=""{655B3737-8436-4095-A04B-F3CB2B8CEA51}""></object>');");
                sb.AppendLine(@"            		}");
                sb.AppendLine(@"            //alert(ret);");
                sb.AppendLine(@"            		if ( obj != null)");
                sb.AppendLine(@"            		{");
                sb.AppendLine(@"            	      	document.body.appendChild(obj);");
                sb.AppendLine(@"            			Certificate = obj;");
                sb.AppendLine(@"            		}");
                sb.AppendLine(@"                }");
            }
            else
            {
                // A missing or empty ClientAppId setting falls back to the built-in value, and
                // ClientPolicyId below does the same.
                string appId = ConfigurationManager.AppSettings[@"ClientAppId"];
                if (string.IsNullOrEmpty(appId))
                {
                    appId = @"100262";
                }
                string policyId = ConfigurationManager.AppSettings[@"ClientPolicyId"];
                if (string.IsNullOrEmpty(policyId))
                {
                    policyId = @"10024";
                }

                string bizId = ConfigurationManager.AppSettings[@"HandImgBizId"];
                string section = ConfigurationManager.AppSettings[@"BjcaHandSection"];

                // appId is written inside quotes but policyId is not, so the policy setting must
                // be valid JavaScript literal text; the default yields "policyId":10024.
                sb.AppendLine(@"        var client = BJCA_AIO.Client.getDefaultRuntime(""BJCAAIOTest"", { ""appId"":""" + appId + @"""," +
                    @"""policyId"":" + policyId + @"," +
                    @"""useLocalStorageCache"":true});");
                sb.AppendLine(@"var is_ios = navigator.userAgent.indexOf(""iPad""); //判断是否是IPAD");
                sb.AppendLine(@"var is_iphone = navigator.userAgent.indexOf(""iPhone""); //判断是否是IPHONE");
                sb.AppendLine(@"var is_andriod = navigator.userAgent.indexOf(""Android"");//判断是否是安卓");
                // is_other holds the string "-1", which JavaScript compares as the number -1, so
                // the first test is false and the user-agent checks choose the value; an agent
                // matching none of them still ends up as "pc".
                sb.AppendLine(@"var is_other = ""-1"";//判断是否是pc");
                sb.AppendLine(@"var browser = """";");
                sb.AppendLine(@"//判断PC端时一定要放最下面，否则其他端判断不准");
                sb.AppendLine(@"if (is_other > -1) {");
                sb.AppendLine(@"    browser = ""pc"";");
                sb.AppendLine(@"} else if (is_ios > -1) {");
                sb.AppendLine(@"    browser = ""ios"";");
                sb.AppendLine(@"} else if (is_iphone > -1) {");
                sb.AppendLine(@"    browser = ""iphone"";");
                sb.AppendLine(@"} else if (is_andriod > -1) {");
                sb.AppendLine(@"    browser = ""andriod"";");
                sb.AppendLine(@"} else {");
                sb.AppendLine(@"    browser = ""pc"";");
                sb.AppendLine(@"}");
                // Both callbacks start as null and the page must assign them. SelectCert passes
                // the first certificate's subjectDN to enterSignatureCallback when it is a
                // function, and to handWriteCallback, alerting a failure when that is not a
                // function. HandWriteReq does nothing for a null key. On Android it reads a chosen
                // file's content into the handsignature field. Elsewhere it calls getHandwriter,
                // copies Handwriter into signaturehold, and also into handsignature only when
                // retCode is 0, otherwise alerting retMsg.
                sb.AppendLine(@"        var TempOcx =  (function(){var aaa = function(){this.enterSignatureCallback=null,this.handWriteCallback=null};return aaa.prototype = {SelectCert:function(r){var e=this;BJCA_AIO.ClientSDK.getCertificates(client,function(r){null!=r?(""function""==typeof e.enterSignatureCallback&&e.enterSignatureCallback(r[0].subjectDN),""function""==typeof e.handWriteCallback?e.handWriteCallback(r[0].subjectDN):alert(""客户端调用失败"")):alert(""客户端调用失败"")},function(r){alert(""客户端调用失败"")})},HandWriteReq:function(r){if(null!=r){var e={};if(e.keyid=r,""andriod""==browser){var t={};t.operationType=""readHandWritePhoneChooseFiles"",BJCA_AIO.ClientSDK.executeExtAction(client,t,function(r){if(r&&r.fileContent){var t=r.fileContent;t&&t.length!=0&&(window.frames.messagehandwrite.document.getElementById(""handsignature"").value=t)}},function(r){alert(""加载区域签章图片错误"")})}else BJCA_AIO.ClientSDK.executeAction(client,""getHandwriter"",e,function(r){var t;null!=r&&(null!=(t=r.extendProp)&&null!=t[""Handwriter""]&&(window.frames.messagehandwriteipad.document.getElementById(""signaturehold"").value=t[""Handwriter""]),0==t.retCode?window.frames.messagehandwrite.document.getElementById(""handsignature"").value=t[""Handwriter""]:alert(t.retMsg))},function(r){alert(""加载区域签章图片错误"")})}}},new aaa})();");
                sb.AppendLine(@"        function SelectCert(setSign) {TempOcx.SelectCert(setSign)};");
                sb.AppendLine(@"        function HandWriteReq(signature) { TempOcx.HandWriteReq(signature) };");
                sb.AppendLine(@"        function Sign(certSN, PIN, caServer, K, Ki, Kc, Ka, Kd) {");
                sb.AppendLine(@"            var r = BJCA_AIO.ClientSDK.getSignDataOptions();");
                sb.AppendLine(@"            var s;s=Kd?Kd:"""";");
                // Title and content of the signing view are set only on non-PC browsers; without K
                // the content falls back to the built-in prompt text.
                sb.AppendLine(@"            ""pc"" != browser && (r.displayView.displayTitle = s),""pc"" != browser && (r.displayView.displayContent = K ? K : ""点击同意确认签名""),");
                // changeableP7Detached gets the bitwise AND of Ka and Kc, so it is nonzero only
                // where both share set bits, and Ki is attached as base64 data named image.png.
                sb.AppendLine(@"              r.certSN = certSN; var e;e=Ka & Kc; r.verifySignatureWhenSign = !0, r.changeableP7Detached=e,r.originalData.push({ name: ""image.png"", data: Ki, encoding: ""base64"" }),");
                sb.AppendLine(@"                BJCA_AIO.ClientSDK.signData(client, r, function (_r) {");
                // On success the result is passed to enterSignatureCallback before the success
                // alert is shown.
                sb.AppendLine(@"                    if (TempOcx.enterSignatureCallback(_r),alert(""签名成功""),TempOcx.enterSignatureCallback&&_r)return 1});");
                sb.AppendLine(@"        }");
            }
            return sb;
        }
        public override StringBuilder EpClientObj()
        {
            StringBuilder sb = new StringBuilder();
            if (IsIEBrowser)
            {
                // Only IE receives the object element; other browsers get an empty builder and
                // rely on the script-defined TempOcx instead.
                sb.AppendLine(@"<object id='TempOcx' classid='clsid:655B3737-8436-4095-A04B-F3CB2B8CEA51' VIEWASTEXT style='height:1;width=1'></object>");
            }
            return sb;
        }
        public override StringBuilder EpClientJS4JS()
        {
            StringBuilder sb = new StringBuilder();
            if (!IsIEBrowser)
            {
                // Trimming the trailing slash keeps the path from doubling: an application at the
                // site root ("/") yields "/jscb_hnds/…", while "/app" yields "/app/jscb_hnds/…".
                string appPath = HttpContext.Current.Request.ApplicationPath.TrimEnd('/');
                sb.AppendLine(@"<script type=""text/javascript"" charset=""utf-8"" src=""" + appPath + @"/jscb_hnds/bjca_handwrite.js?v=20170505""></script>");
            }
            return sb;
        }
    }
}
