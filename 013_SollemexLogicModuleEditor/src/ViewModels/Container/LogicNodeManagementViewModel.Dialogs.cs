using System;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Universal;
using Sollemex.LogicModule.Editor.Controller;
using Sollemex.LogicModule.Editor.Properties;
using SharedResources = Selsatia.Sollemex.Resources.Resources;

namespace Sollemex.LogicModule.Editor.ViewModels.Container
{
    /// <summary>
    /// The dialogs of the node import: forcing a package that already exists, and a package file the program may not read.
    /// </summary>
    public partial class LogicNodeManagementViewModel
    {
        /// <summary>
        /// Asks whether the package that already exists is replaced (which restarts the program); only a confirmation
        /// forces it in.
        /// </summary>
        private void AskForForceAddingPackage(ExtractZipFileResultReasonEnum reason, INodeContainerItem package)
        {
            var dialog = this.createDialog();
            dialog.Title = Resources.NodePackageAlreadyExistsDialogTitle;
            dialog.Content = Resources.NodePackageAlreadyExistsHint + Environment.NewLine + package?.Name;
            dialog.Commands.Add(new MessageDialogCommand(command => this.ForceAddingPackage(command, new[] { package }), Resources.CloseDialogConfirm_OverwriteExistingNodesAndRestartObvobex, true));
            dialog.Commands.Add(new MessageDialogCommand(null, SharedResources.Cancel));
            dialog.ShowDialogAsync();
        }

        private void ShowDialogForUnauthorizedAccessException(UnauthorizedAccessException exception)
        {
            var dialog = this.createDialog();
            dialog.Title = Resources.FailureLoadingPackageNodes;
            dialog.Content = exception.Message;
            dialog.Commands.Add(new MessageDialogCommand(null, SharedResources.Ok, true));
            dialog.ShowDialogAsync();
        }
    }
}
