/*
 * A modal dialog that shows the emergency ciphertext read-only and lets the user save it as a text
 * file. The form's result becomes OK only after a file is written.
 */
using System.Windows.Forms;

namespace NorvoBex.HBYYZZCA
{
    /// <summary>
    /// Shows the emergency ciphertext so the user can save it to a file; OK once it is saved.
    /// </summary>
    public class SaveEncrypt : Form
    {
        public SaveEncrypt(string emergencyCipher)
        {
            Text = "SaveEncrypt";
            ClientSize = new System.Drawing.Size(420, 240);
            TextBox box = new TextBox { Multiline = true, ReadOnly = true, Dock = DockStyle.Fill, Text = emergencyCipher, ScrollBars = ScrollBars.Vertical };
            Button save = new Button { Text = "Save", Dock = DockStyle.Bottom };
            save.Click += (s, e) =>
            {
                using (SaveFileDialog dlg = new SaveFileDialog())
                {
                    // Cancelling the file dialog leaves this form open with no result, so the user
                    // can try again.
                    if (dlg.ShowDialog(this) == DialogResult.OK)
                    {
                        System.IO.File.WriteAllText(dlg.FileName, emergencyCipher);
                        // Set after the write, so OK means the file exists.
                        DialogResult = DialogResult.OK;
                    }
                }
            };
            // The box is added before the button, so the bottom-docked button is laid out first
            // and the box fills the space left.
            Controls.Add(box);
            Controls.Add(save);
        }
    }
}
