using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.WorkInProgress;

namespace Selsatia.Sollemex.Core.WorkInProgress
{
    /// <summary>
    /// Asks the registered work-in-progress plugins whether a close may go ahead. Returns <c>true</c>
    /// when the close must be cancelled: a plugin blocks it and the user does not confirm the
    /// work-in-progress dialog.
    /// </summary>
    public class WorkInProgressService : IWorkInProgressService
    {
        private readonly IEnumerable<IWorkInProgressPlugin> plugins;
        private readonly Lazy<IViewController> viewController;

        public WorkInProgressService(IEnumerable<IWorkInProgressPlugin> plugins, Lazy<IViewController> viewController)
        {
            this.plugins = plugins;
            this.viewController = viewController;
        }

        public bool CheckCanCloseObvobex()
        {
            return this.plugins.Any(p => p.CanCloseObvobex == false) && this.viewController.Value.ShowWorkInProgressDialogForCloseObvobex();
        }

        public bool CheckCanCloseProject()
        {
            return this.plugins.Any(p => p.CanCloseProject == false) && this.viewController.Value.ShowWorkInProgressDialogForCloseProject();
        }
    }
}
