/*
 * Manages a COM connection point on an event source. The constructor keeps the source's connection
 * point container. Init looks up the connection point for a fixed interface id and starts an empty
 * list of sink helpers. Cleanup unadvises each helper's cookie and then releases the connection
 * point, and Dispose runs Cleanup and suppresses finalization.
 */
using System;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Collections;
using System.Runtime.InteropServices.ComTypes;
using System.Threading;

namespace AxSecurityEventBridge
{
    internal sealed class SecurityEventSink : AXSECURITYLib.JL._DAXSecurityEvents_Event, IDisposable
    {
        private ArrayList sinkHelpers;

        private IConnectionPoint connectionPoint;

        private IConnectionPointContainer connectionPointContainer;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SecurityEventSink(object eventSource)
        {
            // The cast throws InvalidCastException at construction if the source does not
            // implement IConnectionPointContainer.
            connectionPointContainer = (IConnectionPointContainer)eventSource;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            Cleanup();
            GC.SuppressFinalize(this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Cleanup()
        {
            // Locking on the instance makes concurrent Cleanup calls run one at a time.
            Monitor.Enter(this);
            try
            {
                // Only Init sets connectionPoint, together with sinkHelpers, so a non-null point
                // means the list exists.
                if (connectionPoint != null)
                {
                    int count = sinkHelpers.Count;
                    int index = 0;
                    // With an empty list, no Unadvise runs but the point is still released.
                    if (0 < count)
                    {
                        do
                        {
                            AXSECURITYLib.JL._DAXSecurityEvents_SinkHelper sinkHelper = (AXSECURITYLib.JL._DAXSecurityEvents_SinkHelper)sinkHelpers[index];
                            connectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            index++;
                        }
                        while (index < count);

                    }

                    // The released reference is cleared, so a second Cleanup does nothing.
                    Marshal.ReleaseComObject(connectionPoint);
                    connectionPoint = null;

                }

                return;
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                Monitor.Exit(this);
            }

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Init()
        {
            IConnectionPoint point = null;
            byte[] interfaceIdBytes = new byte[] { 235, 102, 68, 137, 71, 164, 109, 70, 136, 210, 147, 66, 174, 64, 186, 206 };
            Guid interfaceId = new Guid(interfaceIdBytes);
            // A failing lookup throws before connectionPoint or sinkHelpers is assigned.
            connectionPointContainer.FindConnectionPoint(ref interfaceId, out point);
            connectionPoint = point;
            sinkHelpers = new ArrayList();

        }

    }

}
