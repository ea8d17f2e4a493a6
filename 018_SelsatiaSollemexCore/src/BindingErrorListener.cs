/*
 * Forwards WPF data-binding trace output to a caller-supplied logging delegate by adding a trace
 * listener to the binding trace source.
 */
namespace Selsatia.Sollemex.Core
{
    using System;
    using System.Diagnostics;

    public class BindingErrorListener : TraceListener
    {
        private Action<string> logAction;

        public static bool Skip { get; set; }

        public static void Listen(Action<string> logAction)
        {
            PresentationTraceSources.DataBindingSource.Listeners.Add(
                new BindingErrorListener { logAction = logAction });
        }

        /// <summary>
        /// Only complete lines reach the delegate; partial writes are dropped.
        /// </summary>
        public override void Write(string message)
        {
        }

        public override void WriteLine(string message)
        {
            this.logAction(message);
        }
    }
}
