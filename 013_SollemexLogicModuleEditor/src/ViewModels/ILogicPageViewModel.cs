/*
 * Describes a logic page as a disposable tree item. It exposes its LogicPageModel, the associated
 * device id with a save command, whether the diagram editor can open, a help chapter and
 * navigation commands.
 */
namespace Sollemex.LogicModule.Editor.ViewModels
{
    using System;
    using System.Windows.Input;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Universal.Interfaces.Helper;
    using Sollemex.LogicModule.Editor.Models;

    public interface ILogicPageViewModel : ITreeItem, IDisposable
    {
        string AssociatedDeviceId { get; set; }

        bool CanOpenDiagramEditor { get; set; }

        string HelpChapter { get; }

        LogicPageManagementViewModel Manager { get; set; }

        LogicPageModel Model { get; }

        ICommand SaveAssociatedDeviceCommand { get; }

        ICommand NavigateToSelsatiaAppShop { get; }
        ICommand GoToLicenseManagementCommand { get; }
    }
}
