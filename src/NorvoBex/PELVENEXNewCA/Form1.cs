/*
 * Creates the seal-key control, names it and adds it to the form's controls inside a
 * BeginInit/EndInit pair. It exposes the control through a public field so callers can work with
 * it while the form hosts it.
 */
using System.Windows.Forms;

namespace NorvoBex.PELVENEXNewCA
{
    /// <summary>
    /// Hidden host form of the seal-key control.
    /// </summary>
    public class Form1 : Form
    {
        public AxzSignSealAPILib.AxzSignSealAPI axzSignSealAPI1;

        public Form1()
        {
            axzSignSealAPI1 = new AxzSignSealAPILib.AxzSignSealAPI();
            ((System.ComponentModel.ISupportInitialize)axzSignSealAPI1).BeginInit();
            axzSignSealAPI1.Name = "axzSignSealAPI1";
            Controls.Add(axzSignSealAPI1);
            ((System.ComponentModel.ISupportInitialize)axzSignSealAPI1).EndInit();
        }
    }
}
