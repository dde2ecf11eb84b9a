/*
 * Exchanges form-encoded POSTs with a QR login server in two steps. Start runs once the form is
 * shown: it opens a session and displays the returned QR text, then a 500 ms timer calls Poll
 * until the reply status is no longer "wait". SetContext must be called before the form is shown,
 * because Start and Poll read and write the context and its body.qrinfo. The session id from Start
 * is the only state carried from one step to the next, and closing the form stops the timer.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Text;
using System.Windows.Forms;
using AlvorioServiceSecurity.Auth;
using AlvorioServiceSecurity.Util;

namespace NorvoBex.TBFile
{
    /// <summary>
    /// The QR-code dialog in which a mobile certificate is chosen for a TBFileCAContext. It asks the QR login
    /// server (setting QRLoginServer, token from QRAccessKey/QRSecretKey) for a session, shows its QR code, and
    /// polls until the phone has answered: then it fills the context (certificates, device number, ext, server
    /// URL, session, app id and secret) and closes with OK; Cancel or a refused session closes with Cancel.
    /// </summary>
    public class CertSelectForm : Form
    {
        private TBFileCAContext context;
        private string sessionId;
        private readonly Label tips = new Label { Dock = DockStyle.Top, Height = 40, TextAlign = System.Drawing.ContentAlignment.MiddleCenter };
        private readonly Label qrCode = new Label { Dock = DockStyle.Fill, TextAlign = System.Drawing.ContentAlignment.MiddleCenter };
        /// <summary>
        /// A Windows Forms timer raises Tick on the UI thread, so Poll can set DialogResult and
        /// touch the context without marshalling.
        /// </summary>
        private readonly Timer poll = new Timer { Interval = 500 };

        public CertSelectForm()
        {
            ClientSize = new System.Drawing.Size(320, 360);
            // Because the button carries DialogResult.Cancel, clicking it closes the modal dialog
            // with Cancel without needing a handler.
            Button cancel = new Button { Text = "取消", Dock = DockStyle.Bottom, DialogResult = DialogResult.Cancel };
            Controls.Add(qrCode);
            Controls.Add(tips);
            Controls.Add(cancel);
            CancelButton = cancel;
            poll.Tick += (s, e) => Poll();
            Shown += (s, e) => Start();
            FormClosed += (s, e) => poll.Stop();
        }

        public CertSelectForm(string appName, string appUrl) : this()
        {
            // Only the window title comes from appName. The session request takes the name and URL
            // from the context instead.
            Text = appName;
        }

        public void SetContext(TBFileCAContext ctx)
        {
            context = ctx;
            string message;
            // Shows the ext entry chooseCertMessage when ext exists and has that key; otherwise it
            // shows the context's AppName.
            tips.Text = ctx.body.qrinfo.ext != null && ctx.body.qrinfo.ext.TryGetValue("chooseCertMessage", out message) ? message : ctx.AppName;
        }

        private static JObject Post(string action, Dictionary<string, string> form)
        {
            StringBuilder body = new StringBuilder();
            foreach (KeyValuePair<string, string> field in form)
            {
                // Values are escaped but keys are not, and a null value is sent as empty. For
                // example, {a:"x y", b:null} becomes "a=x%20y&b=".
                body.Append(body.Length == 0 ? "" : "&").Append(field.Key).Append('=').Append(Uri.EscapeDataString(field.Value ?? ""));
            }
            RtnMsg reply = ComFunction.PostMsg(ConfigurationManager.AppSettings["QRLoginServer"] + action, Encoding.UTF8.GetBytes(body.ToString()));
            // A reply that is not good gives null, and both callers treat null as failure.
            return reply.IsGood ? JObject.Parse(reply.RtnContent) : null;
        }

        private void Start()
        {
            string accessKey = ConfigurationManager.AppSettings["QRAccessKey"] ?? "";
            JObject session = Post("session", new Dictionary<string, string>
            {
                { "appname", context.AppName }, { "appurl", context.AppUrl },
                { "ext", Newtonsoft.Json.JsonConvert.SerializeObject(context.body.qrinfo.ext) },
                { "token", TokenAuth.CreateToken(new Mac(accessKey, Encoding.UTF8.GetBytes(ConfigurationManager.AppSettings["QRSecretKey"] ?? "")), 120) }
            });
            // Setting DialogResult on a modal form closes it. A null reply or a reply without
            // sessionid therefore ends the dialog with Cancel before any polling starts.
            if (session == null || session["sessionid"] == null)
            {
                ComFunction.ShowLog(CABase.LogLevel.Error, "QR login: no session");
                DialogResult = DialogResult.Cancel;
                return;
            }
            sessionId = (string)session["sessionid"];
            qrCode.Text = (string)session["qrcode"];
            poll.Start();
        }

        private void Poll()
        {
            JObject result = Post("result", new Dictionary<string, string> { { "sessionid", sessionId } });
            // A failed request counts as status "error", so a network failure ends polling with
            // Cancel instead of waiting forever.
            string status = result == null ? "error" : (string)result["status"];
            if (status == "wait")
            {
                return;
            }
            // Any status other than "wait" stops the timer, so no further requests are sent.
            poll.Stop();
            if (status != "done")
            {
                DialogResult = DialogResult.Cancel;
                return;
            }
            // The context is filled only on "done". Its ext and certobject are replaced wholesale
            // by the reply's qrinfo, and DialogResult becomes OK only after every field is set.
            context.mp_serverurl = (string)result["serverurl"];
            context.SessionId = (string)result["sessionid"];
            context.SessionKey = (string)result["sessionkey"];
            context.AppId = (string)result["appid"];
            context.AppSecret = (string)result["appsecret"];
            context.body.qrinfo.ext = result["qrinfo"]["ext"].ToObject<Dictionary<string, string>>();
            context.body.qrinfo.certobject = result["qrinfo"]["certobject"].ToObject<TBFileCACertObject>();
            DialogResult = DialogResult.OK;
        }
    }
}
