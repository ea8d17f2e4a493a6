/*
 * Wraps a callback as an IHelpBrowserRequest: the constructor stores the delegate, and OpenHelp
 * passes each chapter to it unchanged.
 */
using System;
using Selsatia.Sollemex.Universal.Interfaces.HelpSystem;

namespace Selsatia.Sollemex.HelpSystem
{
    public class HelpBrowserRequest : IHelpBrowserRequest
    {
        private readonly Action<string> openHelp;

        public HelpBrowserRequest(Action<string> openHelp)
        {
            this.openHelp = openHelp;
        }

        public void OpenHelp(string chapter)
        {
            this.openHelp(chapter);
        }
    }
}
