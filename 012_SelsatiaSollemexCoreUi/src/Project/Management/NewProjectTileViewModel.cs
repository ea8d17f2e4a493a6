/*
 * Workbench tile for starting a new project. Its OpenViewCommand is built once in the constructor
 * and asks the injected view controller to show the project type selection.
 */
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Resources;

namespace Selsatia.Sollemex.Core.Ui.Project.Management
{
public class NewProjectTileViewModel : WorkbenchItemViewModelBase, INewProjectTileViewModel
{
    private readonly IViewController viewController;

    public NewProjectTileViewModel(IViewController viewController)
    {
        this.viewController = viewController;
        this.OpenViewCommand = new RelayCommand(param => this.OpenNewProjectView(), false);
    }

    /// <summary>
    /// The fixed -1 differs from the firmware update tile's -2, so these two tiles never tie on the
    /// primary sort key.
    /// </summary>
    public override int PrimarySortMember => -1;

    public string DisplayName => Resources.Resources.WorkbenchNewProjectTileText;

    public override ICommand OpenViewCommand { get; }

    private void OpenNewProjectView()
    {
        this.viewController.ShowSelectProjectType();
    }
}
}
