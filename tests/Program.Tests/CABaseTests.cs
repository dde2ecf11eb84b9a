/*
 * WriteLog delivers messages to LogInfo subscribers when at least one is attached. Otherwise it
 * falls back to writing a "[Level] text" line through Trace. The test captures Trace output in a
 * StringWriter and checks both paths. Before the handler is added, the Warn message reaches Trace.
 * After that, the Error message reaches only the handler.
 */
using NorvoBex;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Program.Tests
{
    public class CABaseTests
    {
        [Fact]
        public void WriteLogFallsBackToComFunctionOnlyWithoutASubscriber()
        {
            CABase ca = WelveLio.GetCAInstance(1);
            StringWriter trace = new StringWriter();
            TextWriterTraceListener listener = new TextWriterTraceListener(trace);
            Trace.Listeners.Add(listener);
            try
            {
                ca.WriteLog(CABase.LogLevel.Warn, "no subscriber yet");
                List<string> seen = new List<string>();
                ca.LogInfo += (level, info) => seen.Add(level + ":" + info);
                ca.WriteLog(CABase.LogLevel.Error, "to the subscriber");
                // TextWriterTraceListener can buffer its writes, so it is flushed before the
                // StringWriter is read. Without the flush, the Contains check could see empty
                // text.
                listener.Flush();

                Assert.Contains("[Warn] no subscriber yet", trace.ToString());
                Assert.Equal(new[] { "Error:to the subscriber" }, seen);
                Assert.DoesNotContain("to the subscriber", trace.ToString());
            }
            finally
            {
                // Trace.Listeners is process-wide, so the listener is removed even on failure.
                // Otherwise it would keep collecting trace output from every later test.
                Trace.Listeners.Remove(listener);
            }
        }
    }
}
