namespace AxAXSECURITYLib
{
    /// <summary>
    /// ClassInterfaceType.None exposes no generated class interface, so COM reaches this object
    /// only through the _DAXSecurityEvents sink interface it implements.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class AxAXSecurityEventMulticaster : AXSECURITYLib._DAXSecurityEvents
    {
        /// <summary>Initialises a new instance of the multicaster.</summary>
        /// <param name="parent">The <see cref="AxAXSECURITYLib.AxAXSecurity"/> that owns the events.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public AxAXSecurityEventMulticaster(AxAXSECURITYLib.AxAXSecurity parent)
        {
            this.parent = parent;
        }

        /// <summary>
        /// Held so that events raised by the control can be forwarded to the owning wrapper.
        /// </summary>
        private AxAXSECURITYLib.AxAXSecurity parent;
    }
}
