using Selsatia.Sollemex.Core.Contracts.Navigation;
using System;

namespace Selsatia.Sollemex.Core.Contracts.WorkInProgress
{
    /// <summary>
    /// Title and NavigateButtonContent give the text shown for this running work and its navigation
    /// button.
    /// </summary>
    public interface IWorkInProgressPlugin : INavigationInformation, ISupportedActions
    {
        string Title { get; }
        string NavigateButtonContent { get; }

        /// <summary>
        /// Set an action which uses IConse.Close() to close process dialogs automatically opened by a WIP plugin. Used by the master actions to hide a stopped server.
        /// </summary>
        /// <param name="action"></param>
        void SetCloseDialogAction(Action action);
    }
}
