/*
 * Represents one breadcrumb entry: Text holds the navigation history entry shown and raises change
 * notification, while MoveToViewCommand invokes the navigation callback given to the constructor.
 */
using Microsoft.Practices.Prism.ViewModel;

namespace Selsatia.Sollemex.ViewModel
{
    using Selsatia.Sollemex.Universal;

    public class BreadCrumbNavigationItem : NotificationObject
    {
        private readonly System.Action navigationMethod;

        public BreadCrumbNavigationItem(System.Action navigationMethod)
        {
            this.navigationMethod = navigationMethod;
        }

        public System.Windows.Input.ICommand MoveToViewCommand
        {
            get
            {
                // Each read builds a new command whose parameter is ignored.
                return new RelayCommand(ignoreMe => this.navigationMethod(), false);
            }
        }

        private Core.Interfaces.Navigation.INavigationHistoryEntry text;

        public Core.Interfaces.Navigation.INavigationHistoryEntry Text
        {
            get
            {
                return this.text;
            }

            set
            {
                this.text = value;
                this.RaisePropertyChanged(() => this.Text);
            }
        }

        /// <summary>
        /// Changes to IsEnabled raise no change notification, unlike Text.
        /// </summary>
        public bool IsEnabled { get; set; }
    }
}
