using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.WorkInProgress;
using Selsatia.Sollemex.Universal;

using System.Windows.Input;

namespace Selsatia.Sollemex.Modules.Commissioning.Models
{
  public class DummyWorkInProgressPlugin : IWorkInProgressPlugin, INavigationInformation
  {
    private readonly IViewController viewController;
    private readonly bool projectIndependent;

    public DummyWorkInProgressPlugin(IViewController viewController, bool projectIndependent)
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
      // A new command is created on every read, so bindings must not depend on getting the same
      // instance twice.
      get { return new RelayCommand(this.Navigate); }
    }

    public string NavigateButtonContent
    {
      get { return "To Dummy"; }
    }

    public bool GetState()
    {
      return true;
    }

    /// <summary>
    /// The dialog is closed before navigating to the firmware update view.
    /// </summary>
    private void Navigate(object obj)
    {
      viewController.CloseWorkInProgressDialog();
      viewController.ShowFirmwareUpdate();
    }
  }
}
