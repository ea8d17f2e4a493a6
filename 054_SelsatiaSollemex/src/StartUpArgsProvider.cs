namespace Selsatia.Sollemex
{
    using System.Windows;

    using Selsatia.Sollemex.Universal.Interfaces;
    using System.Linq;

    /// <summary>
    /// Hands out the command-line arguments that application startup stored in the application
    /// properties.
    /// </summary>
    public class StartUpArgsProvider : IStartUpArgsProvider
    {
        private readonly StartupEventArgs startupEvent;

        public StartUpArgsProvider()
        {
            // Without a running WPF application, for example under tests, the arguments stay null.
            if (Application.Current == null)
            {
                return;
            }
            // The cast yields null when no entry of that type is stored under "StartUpArguments".
            this.startupEvent = Application.Current.Properties["StartUpArguments"] as StartupEventArgs;
        }

        public StartupEventArgs GetStartUpArgs()
        {
            return this.startupEvent;
        }

        /// <summary>
        /// Returns null when no startup arguments were captured.
        /// </summary>
        public string GetStartUpArgsAsString(char separator = ' ')
        {
            if (this.startupEvent == null)
            {
                return null;
            }
            // Each argument is followed by the separator, so the result ends with it; "a","b" with
            // the default space gives "a b ".
            return this.startupEvent.Args.Aggregate(string.Empty, (current, t) => current + t + separator);
        }
    }
}
