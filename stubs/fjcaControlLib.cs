// Stand-in for the interop assemblies of the fjcaControl ActiveX control (fjcaControlLib and the
// AxfjcaControlLib WinForms wrapper). Nothing calls a member of them: the types only let the program's
// event plumbing build.
namespace fjcaControlLib
{
    public interface _DfjcaControlEvents
    {
    }
}

namespace AxfjcaControlLib
{
    public class AxfjcaControl : System.Windows.Forms.Control, System.ComponentModel.ISupportInitialize
    {
        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}
