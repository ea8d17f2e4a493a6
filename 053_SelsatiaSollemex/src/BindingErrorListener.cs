using System;
using System.Diagnostics;

namespace Selsatia.Sollemex
{
    public class BindingErrorListener : TraceListener
    {
        // binding warnings are logged to the visual studio output window
        // to use this class to get the warnings for debugging you have to write in your app.xaml.cs this line in the constructor after InitializeComponent:
        //  BindingErrorListener.Listen(msg => Log.Warn(msg));
        //  and replace Log.Warn with an appropriate logging method in this method
        //
        // https://msdn.microsoft.com/en-us/library/system.windows.data.binding.aspx#plg_err

        private Action<string> logAction;

        /// <summary>
        /// Each call adds another listener to the binding trace source, so calling this twice logs
        /// every binding message twice.
        /// </summary>
        public static void Listen(Action<string> logAction)
        {
            PresentationTraceSources.DataBindingSource.Listeners.Add(new BindingErrorListener
                                                                     {
                                                                         logAction = logAction
                                                                     });
        }

        /// <summary>
        /// Write is ignored on purpose; only complete lines reach the log action, so partial
        /// fragments are not logged as separate messages.
        /// </summary>
        public override void Write(string message)
        {
        }

        public override void WriteLine(string message)
        {
            // Throws if the listener was built without a log action, which only Listen sets.
            logAction.Invoke(message);
        }

        
    }
}
