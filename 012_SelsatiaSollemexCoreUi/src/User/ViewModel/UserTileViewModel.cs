/*
 * A tile for the user area whose open command sends the middle region to the user list view,
 * passing along whatever NavigationParameters the caller has set. The tile always reports itself
 * finished and enabled, and its loading and menu-open texts come from resources. Its description,
 * image brush and settings model have private setters that this class never calls, so they stay at
 * their defaults.
 */
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings.ViewModels;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;
using Microsoft.Practices.Prism.ViewModel;
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Media;

namespace Selsatia.Sollemex.Core.Ui.User.ViewModel
{
    public class UserTileViewModel : NotificationObject, ITileViewModel
    {
        private readonly INavigationRequestPerformer navigationRequestPerformer;
        private RelayCommand openCommand;

        public UserTileViewModel(INavigationRequestPerformer navigationRequestPerformer)
        {
            this.navigationRequestPerformer = navigationRequestPerformer;
        }

        public IDictionary<string, string> NavigationParameters { get; set; }

        public ICommand OpenCommand
        {
            // Built on the first read and cached, so every binding gets the same command instance;
            // the command parameter is ignored.
            get { return openCommand ?? (openCommand = new RelayCommand(param => NavigateToUserTileView(), true)); }
        }

        public bool IsFinished
        {
            get
            {
                return true;
            }
        }

        public string TileName { get; set; }
        public string TileDescription { get; private set; }
        public Brush TileImageBrush { get; private set; }
        public string Loading
        {
            get
            {
                return Resources.Resources.Loading;
            }
        }

        public bool IsEnabled
        {
            get
            {
                return true;
            }
        }

        public Core.Contracts.ModuleSettings.IModuleSettingsModel Model
        {
            get;
            private set;
        }

        public string MenuOpenString
        {
            get
            {
                return Resources.Resources.MenuOpenString;
            }
        }

        private void NavigateToUserTileView()
        {
            // NavigationParameters is read when the command runs, not when it is built, so a value
            // set after binding still takes effect.
            navigationRequestPerformer.PerformNavigationWithParameters("UserListView", "MiddleRegion", null,
                                                                       false, NavigationParameters);
        }
    }
}
