using System.Windows.Forms;

namespace NorvoBex.TBFile
{
    /// <summary>
    /// The QR-code dialog in which a mobile certificate is chosen for a TBFileCAContext; it closes with OK once
    /// the context's certificates have been filled. SetContext is also called ShowCertTips,
    /// InitQrCodeBackground and sYnbe6EK4EK.
    /// </summary>
    public class CertSelectForm : Form
    {
        private TBFileCAContext context;
        private readonly Label tips = new Label { Dock = DockStyle.Fill, TextAlign = System.Drawing.ContentAlignment.MiddleCenter };

        public CertSelectForm()
        {
            ClientSize = new System.Drawing.Size(320, 360);
            Controls.Add(tips);
        }

        public CertSelectForm(string appName, string appUrl) : this()
        {
            Text = appName;
        }

        public void SetContext(TBFileCAContext ctx)
        {
            context = ctx;
            string message;
            tips.Text = ctx.body.qrinfo.ext != null && ctx.body.qrinfo.ext.TryGetValue("chooseCertMessage", out message) ? message : ctx.AppName;
        }

        public void ShowCertTips(TBFileCAContext ctx)
        {
            SetContext(ctx);
        }

        public void InitQrCodeBackground(TBFileCAContext ctx)
        {
            SetContext(ctx);
        }

        public void sYnbe6EK4EK(TBFileCAContext ctx)
        {
            SetContext(ctx);
        }
    }
}
