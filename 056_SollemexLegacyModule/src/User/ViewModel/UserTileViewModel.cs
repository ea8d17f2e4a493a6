/*
 * Dashboard tile for user management: its open command navigates the MiddleRegion to
 * UserManagementView, and the tile always reports itself as finished and enabled.
 */
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
using Sollemex.LegacyModule.Contracts.Properties;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;

namespace Sollemex.LegacyModule.User.ViewModel
{
    public class UserTileViewModel : NotificationObject, ITileViewModel
    {
        private readonly INavigationRequestPerformer navigationRequestPerformer;
        private RelayCommand openCommand;

        public UserTileViewModel(INavigationRequestPerformer navigationRequestPerformer)
        {
            this.navigationRequestPerformer = navigationRequestPerformer;
        }

        public ICommand OpenCommand
        {
            get
            {
                // The command is created on first access and cached, so every binding gets the
                // same instance. The command parameter is ignored.
                return openCommand ?? (openCommand = new RelayCommand(
                    ignored =>
                    {
                        navigationRequestPerformer.PerformNavigation("UserManagementView", "MiddleRegion", null, false);
                    }, true));
            }
        }
        public bool IsFinished
        {
            get { return true; }
        }

        public bool IsEnabled
        {
            get { return true; }
        }

        public IServiceObject Model { get; private set; }
        public string MenuOpenString
        {
            // Taken from the module's resources, so the menu text can be localized.
            get { return Resources.MenuOpenString; }
        }
    }
}
