/*
 * Implements the _DfjcaControlEvents interface for an AxfjcaControl, keeping the control passed to
 * its constructor.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using fjcaControlLib;


namespace AxfjcaControlLib
{
	/// <summary>
	/// With ClassInterfaceType.None, COM clients see only the implemented interfaces, not an
	/// automatically generated class interface.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	public class AxfjcaControlEventMulticaster : _DfjcaControlEvents
	{
		private AxfjcaControl parent;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public AxfjcaControlEventMulticaster(AxfjcaControl parent)
		{
			this.parent = parent;
		}
	}
}
