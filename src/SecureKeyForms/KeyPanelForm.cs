/*
 * Hosts the ActiveX key control in a form so the control can be created and initialized. The
 * provider builds this form and keeps its KeyControl.
 */
namespace SecureKeyForms
{
	using System.ComponentModel;
	using System.Drawing;
	using System.Runtime.CompilerServices;
	using System.Windows.Forms;

	internal class KeyPanelForm : Form
	{
		private IContainer components;

		/// <summary>
		/// Public so the provider can take the control after construction.
		/// </summary>
		public AxSecNdjzLib.AxSecNdjz KeyControl;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public KeyPanelForm()
		{
			InitializeComponent();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(KeyPanelForm));
			KeyControl = new AxSecNdjzLib.AxSecNdjz();
			((ISupportInitialize)KeyControl).BeginInit();
			SuspendLayout();
			KeyControl.Enabled = true;
			KeyControl.Location = new Point(226, 70);
			KeyControl.Name = ResourceStrings.StringLookup.Get(3949226);
			KeyControl.OcxState = (AxHost.State)resources.GetObject(ResourceStrings.StringLookup.Get(3949250));
			KeyControl.Size = new Size(47, 17);
			KeyControl.TabIndex = 0;
			AutoScaleDimensions = new SizeF(6f, 12f);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new Size(284, 261);
			Controls.Add(KeyControl);
			Name = ResourceStrings.StringLookup.Get(636284);
			Text = ResourceStrings.StringLookup.Get(636284);
			((ISupportInitialize)KeyControl).EndInit();
			ResumeLayout(false);
		}
	}
}
