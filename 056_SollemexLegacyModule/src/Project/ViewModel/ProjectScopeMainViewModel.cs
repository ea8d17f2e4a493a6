/*
 * View model whose finish command steps the navigation history back one step and clears the
 * forward steps.
 */
using Selsatia.Sollemex.Core.Interfaces.Navigation;
using System.Windows.Input;
using Selsatia.Sollemex.Universal;

namespace Sollemex.LegacyModule.Project.ViewModel
{
    public class ProjectScopeMainViewModel : IProjectScopeMainViewModel
    {
        private readonly INavigationHistory navigationHistory;

        public ProjectScopeMainViewModel(INavigationHistory navigationHistory)
        {
            this.navigationHistory = navigationHistory;
        }

        public ICommand FinishCommand
        {
            // Returns a new command on every read, and it ignores its parameter.
            get { return new RelayCommand(ignored => this.ShowOpenedProject()); }
        }

        private void ShowOpenedProject()
        {
            this.navigationHistory.GoBackAndClearForwardStepList();
        }
    }
}
