// Stand-ins for small ActiveX controls and COM objects of key devices (WinForms wrappers and interop types),
// answering from the stand-in key: the iWebOffice DocEdit PIN check (1 right PIN, 2 wrong, 0 no key), the
// HSICCERTX device serial number, the SVS server configuration, and the HBCA PDF viewer (a type only).
using StandIns;
using System.Windows.Forms;

namespace AxIWEBOALib
{
    public class AxDocEdit : Control, System.ComponentModel.ISupportInitialize
    {
        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        public int CheckUserPin(int keyType, string pin, string extra)
        {
            return !SoftKey.Present ? 0 : pin == SoftKey.Pin ? 1 : 2;
        }
    }
}

namespace HSICCERTXLib
{
    public interface CertX
    {
        object Alvorio_GetDevSN(int index);
    }

    public class CertXClass : CertX
    {
        public object Alvorio_GetDevSN(int index)
        {
            return SoftKey.Present ? SoftKey.DeviceNumber : "";
        }
    }
}

namespace SVS_S_SDK_COMLib
{
    public interface CSVS_S_SDK
    {
        int SOF_SetServerInfo(string ip, int port, string baseDN, int timeoutSeconds);
    }

    public class CSVS_S_SDKClass : CSVS_S_SDK
    {
        public int SOF_SetServerInfo(string ip, int port, string baseDN, int timeoutSeconds)
        {
            return string.IsNullOrEmpty(ip) || port <= 0 ? 1 : 0;
        }
    }
}

namespace HBCAPDFSEALOCX
{
    public class PdfViewer
    {
    }
}
