/*
 * Work-in-progress entry with fixed texts whose command closes the work-in-progress dialog and
 * opens the firmware update view.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.WorkInProgress;
using Selsatia.Sollemex.Universal;

using System.Windows.Input;

namespace Selsatia.Sollemex.Modules.Commissioning.Models
{
  public class DummyWorkInProgressPlugin : IWorkInProgressPlugin, INavigationInformation
  {
    private readonly Selsatia.Sollemex.Core.Contracts.IViewController viewController;
    private System.Action closeDialog;
    private readonly bool projectIndependent;

    public DummyWorkInProgressPlugin(Selsatia.Sollemex.Core.Contracts.IViewController viewController, bool projectIndependent)
    {
      this.viewController = viewController;
      this.projectIndependent = projectIndependent;
    }

    public string Description
    {
      get { return "Test Description"; }
    }

    public string Title
    {
      get { return "Test Title"; }
    }

    public bool ProjectIndependent
    {
      get { return this.projectIndependent; }
    }

    public ICommand GoTo
    {
      // Each read creates a new RelayCommand bound to Navigate.
      get { return new RelayCommand(this.Navigate); }
    }

    public string NavigateButtonContent
    {
      get { return "To Dummy"; }
    }

    // No opinion on closing the project or the program or on opening a new window.
    public bool? CanCloseProject => null;

    public bool? CanCloseObvobex => null;

    public bool? CanOpenNewWindow => null;

    /// <summary>
    /// Navigate closes the work-in-progress dialog through this action.
    /// </summary>
    public void SetCloseDialogAction(System.Action action)
    {
      closeDialog = action;
    }

    public bool GetState()
    {
      // Always reports true, whatever the plugin's state.
      return true;
    }

    private void Navigate(object obj)
    {
      // If SetCloseDialogAction was never called, no dialog is closed, but firmware update is
      // still shown.
      closeDialog?.Invoke();
      viewController.ShowFirmwareUpdate();
    }
  }
}
