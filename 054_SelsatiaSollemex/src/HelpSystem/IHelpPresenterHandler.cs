/*
 * Takes a help Uri to display and leaves it to implementations how it is shown.
 */
using System;

namespace Selsatia.Sollemex.HelpSystem
{
    public interface IHelpPresenterHandler
    {
        void StartHelp(Uri help);
    }
}
