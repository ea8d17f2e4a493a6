/*
 * Gathers export outcomes, namely an exception, a user abort or a localized warning, and publishes
 * them through Notify.
 */
using System; 

namespace Selsatia.Sollemex.Core.Project.Export
{
    internal interface IProjectExportViewModelResultNotifier
    {
        void Notify();

        void RegisterException(Exception ex);

        void RegisterUserAbort();

        void RegisterWarning(string localizedWarningMessage);
    }
}
