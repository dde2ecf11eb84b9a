// Stand-ins for the seal readers of the HTML5 viewer (WinForms wrappers of ActiveX controls): the TZ PDF viewer
// and the EpH5Tool hardware-lock reader, both answering with the stand-in key's first seal image (Base64).
using StandIns;
using System.Linq;
using System.Windows.Forms;

namespace AxTZPDFViewerLib
{
    public class AxTZPDFViewer : Control, System.ComponentModel.ISupportInitialize
    {
        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        public string ReadSealInfoBase64()
        {
            return SealImages.All().Select(s => s.Item2).FirstOrDefault() ?? "";
        }
    }
}

namespace AxEpH5ToolLib
{
    public class AxEpH5Tool : Control, System.ComponentModel.ISupportInitialize
    {
        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        /// <summary>
        /// The seal image of the hardware lock on the serial port; "" when no key is present.
        /// </summary>
        public string ReadImgData(int port, string license)
        {
            return SealImages.All().Select(s => s.Item2).FirstOrDefault() ?? "";
        }
    }
}
