/*
 * Contract for the user's project list, which also listens for weak events. It exposes the
 * projects, a sorted ListCollectionView, selectable sort items, the selected project, an import
 * command and a help chapter name. ShowCreateNewProject is paired with a CanShowCreateNewProject
 * check, and startup project information comes in through HandleStartUpInformation.
 */
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Project.Managment;
using Selsatia.Sollemex.Core.Project.StartUp;
using Selsatia.Sollemex.Universal;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

namespace Selsatia.Sollemex.Core.Ui.Interfaces
{
    public interface IUserProjectsViewModel : IWeakEventListener
    {
        ListCollectionView SortedProjects { get; }

        ICommand ImportProjectCommand { get; }

        ObservableCollection<ProjectSortItem> SortItems { get; }

        string HelpChapter { get; }

        ProjectSortItem SelectedSortItem { get; set; }

        ObservableCollection<IProjectViewModel> Projects { get; }

        IProjectViewModel SelectedProject { get; set; }
        void ShowCreateNewProject();
        bool CanShowCreateNewProject();
        void HandleStartUpInformation(IObvobexStartUpProject openProject);
    }
}
