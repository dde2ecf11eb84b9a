/*
 * Builds a fixed-size modal dialog with a masked text box and OK/Cancel buttons, and records in
 * the public exit field how it was closed. A caller shows the dialog, then reads GetPin and exit.
 */
using System;
using System.Windows.Forms;

namespace PinEntry
{
    /// <summary>
    /// Modal prompt for the key's PIN. GetPin returns what was typed; exit is "1" when the user cancelled.
    /// </summary>
    public class PinDialog : Form
    {
        private readonly TextBox pinBox = new TextBox();

        public string exit = "0";

        public PinDialog()
        {
            Text = "PIN";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new System.Drawing.Size(260, 90);
            MaximizeBox = false;
            MinimizeBox = false;
            pinBox.PasswordChar = '*';
            pinBox.SetBounds(12, 12, 236, 20);
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            ok.SetBounds(92, 52, 75, 25);
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            cancel.SetBounds(173, 52, 75, 25);
            Controls.AddRange(new Control[] { pinBox, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
            // A button click copies that button's DialogResult to the form, and Esc or the
            // title-bar close give Cancel, so every way out except OK stores "1". Until the form
            // closes, exit keeps "0".
            FormClosed += (s, e) => exit = DialogResult == DialogResult.OK ? "0" : "1";
        }

        public string GetPin()
        {
            return pinBox.Text;
        }
    }
}
