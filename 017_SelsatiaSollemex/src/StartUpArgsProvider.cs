/*
 * Exposes the StartupEventArgs the application stored under "StartUpArguments" in
 * Application.Current.Properties, read once at construction.
 */
using System.Linq;
using System.Windows;

namespace Selsatia.Sollemex
{
    public class StartUpArgsProvider : IStartUpArgsProvider
    {
        private readonly StartupEventArgs startupEvent;

        public StartUpArgsProvider()
        {
            if (Application.Current == null)
            {
                return;
            }
            startupEvent = Application.Current.Properties["StartUpArguments"] as StartupEventArgs;
        }

        public StartupEventArgs GetStartUpArgs()
        {
            return startupEvent;
        }

        public string GetStartUpArgsAsString(char separator = ' ')
        {
            if (startupEvent == null)
            {
                return null;
            }

            // Appends the separator after each argument, so args a and b give "a b " and no
            // arguments give an empty string.
            return startupEvent.Args.Aggregate(string.Empty, (current, t) => current + t + separator);
        }
    }
}
