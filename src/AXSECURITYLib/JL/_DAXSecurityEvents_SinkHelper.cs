/*
 * Declares a sealed implementation of _DAXSecurityEvents that is hidden from COM and exposes no
 * class interface. It holds one public int, m_dwCookie, and only code in its own assembly can
 * construct it.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace AXSECURITYLib.JL
{
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class _DAXSecurityEvents_SinkHelper : _DAXSecurityEvents
    {
        public int m_dwCookie;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal _DAXSecurityEvents_SinkHelper()
        {
        }
    }
}
