/*
 * Reads the StartupEventArgs stored in Application.Current.Properties under "StartUpArguments"
 * once, when constructed. It returns null when there is no application or no matching entry. It
 * can also join the arguments into a single string.
 */
using Selsatia.Sollemex.Universal.Interfaces;
using System.Linq;
using System.Windows;

namespace Selsatia.Sollemex
{
    public class StartUpArgsProvider : IStartUpArgsProvider
    {
        private StartupEventArgs startupEvent;

        /// <summary>
        /// Captured once, so later changes to the property are not seen.
        /// </summary>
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

        /// <summary>
        /// Each argument is followed by the separator, e.g. {"a","b"} with the default space
        /// gives "a b ".
        /// </summary>
        public string GetStartUpArgsAsString(char separator = ' ')
        {
            if (startupEvent == null)
            {
                return null;
            }

            // An empty Args array returns the seed, an empty string.
            return startupEvent.Args.Aggregate(string.Empty, (current, t) => $"{current}{t}{separator}");
        }
    }
}
