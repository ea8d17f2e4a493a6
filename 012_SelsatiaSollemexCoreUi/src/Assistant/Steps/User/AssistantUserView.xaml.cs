/*
 * Code-behind for the user view shown inside the assistant step. It binds to an injected
 * incarnator of the user list view model and registers itself with the control resetter as an
 * unreachable control before loading its XAML. Two nested types provide IBuildingNavigationAware:
 * a decorator that forwards the view model, the navigation callbacks and property-change
 * subscriptions to a wrapped incarnator while reporting a fixed region name, and a plain class
 * that only reports a fixed region name.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Selsatia.Sollemex.Core.Contracts.Assistant;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.User.ViewModel;
using Selsatia.Sollemex.Core.Ui.Interfaces;
using Selsatia.Sollemex.Interactivity;
using Selsatia.Sollemex.Universal.Interfaces.Core;
using Prism.Regions;

namespace Selsatia.Sollemex.Core.Ui.Assistant.Steps.User
{
    /// <summary>
    /// Interaction logic for AssistantUserView.xaml
    /// </summary>
    public partial class AssistantUserView : UserControl
    {
        private readonly IUserFunctionsListViewModel userFunctionsListViewModel;

        public AssistantUserView(IViewModelIncarnator<IUserListViewModel> incarnator, IControlResetter controlresetter)
        {
            this.DataContext = incarnator;
            controlresetter.AddUnreachableControl(this);
            this.InitializeComponent();
        }

        private IUserListViewModel ViewModel { get; set; }

        private void UserControl_OnLoaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Wraps another incarnator so it also carries the building-navigation interface;
        /// everything except BuildingZoomViewRegionName is passed straight through.
        /// </summary>
        public class UserListViewModelAssistantDecorator: IBuildingNavigationAware, 
            IViewModelIncarnator<IUserListViewModel>
        {
            private readonly IViewModelIncarnator<IUserListViewModel> dataContextViewModel;

            public UserListViewModelAssistantDecorator(IViewModelIncarnator<IUserListViewModel> dataContextViewModel)
            {
                this.dataContextViewModel = dataContextViewModel;
            }

            /// <summary>
            /// Handlers are attached directly to the wrapped incarnator after a cast, so a wrapped
            /// object that does not implement INotifyPropertyChanged throws InvalidCastException on
            /// subscribe or unsubscribe.
            /// </summary>
            public event PropertyChangedEventHandler PropertyChanged
            {
                add => ((INotifyPropertyChanged)this.dataContextViewModel).PropertyChanged += value;
                remove => ((INotifyPropertyChanged)this.dataContextViewModel).PropertyChanged -= value;
            }

            /// <summary>
            /// Returns a fixed text in place of a region name.
            /// </summary>
            public string BuildingZoomViewRegionName => "no building structure";

            public IUserListViewModel ViewModel => this.dataContextViewModel.ViewModel;
            public void OnNavigatedTo(NavigationContext navigationContext)
            {
                this.dataContextViewModel.OnNavigatedTo(navigationContext);
            }

            public bool IsNavigationTarget(NavigationContext navigationContext)
            {
                return this.dataContextViewModel.IsNavigationTarget(navigationContext);
            }

            public void OnNavigatedFrom(NavigationContext navigationContext)
            {
                this.dataContextViewModel.OnNavigatedFrom(navigationContext);
            }
        }

        /// <summary>
        /// Carries only a fixed region-name text and no other state.
        /// </summary>
        public class AssistantUserViewViewModel: IBuildingNavigationAware
        {
            public string BuildingZoomViewRegionName => "user view does not have building structure to navigate";
        }
    }
}
