// Stand-in for the interop assemblies of the AXSecurity ActiveX control (AXSECURITYLib, its JL event
// helpers, and the AxAXSECURITYLib WinForms wrapper). Nothing calls a member of them: the types only let
// the program's event plumbing build.
namespace AXSECURITYLib
{
    public interface _DAXSecurityEvents
    {
    }
}

namespace AXSECURITYLib.JL
{
    public interface _DAXSecurityEvents_Event
    {
    }
}

namespace AxAXSECURITYLib
{
    public class AxAXSecurity : System.Windows.Forms.Control, System.ComponentModel.ISupportInitialize
    {
        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}
