/*
 * Times each request and logs it, together with process memory figures, to a text file that is
 * only appended to. For every call the wrapper builds a fresh HandlerInvoker through the supplied
 * factory and hands it the stored parser. In a finally block it writes the method, URL and elapsed
 * milliseconds through MemoryDumper, so a request whose handler throws is still logged.
 */
using Selsatia.Service.Configuration.DataObject;
using Selsatia.Service.Configuration.Handler.Request;
using Selsatia.Service.Configuration.Handler.Request.Parser;
using Selsatia.Service.Configuration.Handler.Result;
using System;
using System.Diagnostics;
using System.IO;

namespace Selsatia.Service.Configuration.Handler
{
    public class LoggingHandlerInvokerWrapper : IHandlerInvoker
    {
        private readonly MemoryDumper memDump;
        private readonly Func<IRequestParser, HandlerInvoker> handlerInvokerCreator;
        private readonly IRequestParser parser;
        /// <summary>
        /// One stopwatch is shared by every call on this instance, and Restart zeroes it at the
        /// start of each Invoke.
        /// </summary>
        private readonly Stopwatch sw = new Stopwatch();

        public LoggingHandlerInvokerWrapper(Func<IRequestParser, HandlerInvoker> handlerInvoker, IRequestParser parser, MemoryDumper memDump)
        {
            this.memDump = memDump;
            this.handlerInvokerCreator = handlerInvoker;
            this.parser = parser;
        }

        public HandlerResult Invoke(IHandler handler, IHttpRequest httpRequest, IDataObject dataObject)
        {
            try
            {
                this.sw.Restart();
                HandlerResult invoke = this.handlerInvokerCreator.Invoke(this.parser).Invoke(handler, httpRequest, dataObject);
                return invoke;
            }
            finally
            {
                this.sw.Stop();
                // For a GET that took 12 ms, the line reads "<UTC time>;<private bytes>;<working
                // set>;<peak working set>;GET;<url>;12".
                this.memDump.Dump($"{httpRequest.Method.Value};{httpRequest.Url};{sw.ElapsedMilliseconds}");
            }
        }
    }

    public class MemoryDumper : IDisposable
    {
        private readonly FileStream stream;
        private readonly StreamWriter writer;

        public MemoryDumper(string filePath)
        {
            // Append creates the file if missing and otherwise starts writing after the
            // existing file's bytes.
            stream = File.Open(
                filePath,
                FileMode.Append,
                FileAccess.Write
            );

            writer = new StreamWriter(this.stream);
        }

        public void Dump()
        {
            this.writer.WriteLine($"{DateTime.UtcNow};{DumpMemoryUsageNet()}");
            // Flushing after each line writes every entry to the file at once instead of waiting
            // for the writer's buffer to fill.
            this.writer.Flush();
        }

        public void Dump(string additionalInformation)
        {
            this.writer.WriteLine($"{DateTime.UtcNow};{DumpMemoryUsageNet()};{additionalInformation}");
            this.writer.Flush();
        }

        public void Dispose()
        {
            // The writer is disposed first so that its buffered text reaches the stream before the
            // stream closes.
            this.writer.Dispose();
            this.stream.Dispose();
        }

        private string DumpMemoryUsageNet()
        {
            Process process = System.Diagnostics.Process.GetCurrentProcess();

            // All three figures are in bytes, as Process reports them.
            return $"{process.PrivateMemorySize64};{process.WorkingSet64};{process.PeakWorkingSet64}";
        }
    }
}
