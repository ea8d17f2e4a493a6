using System.Linq;
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Modules.Commissioning.Contracts;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Microsoft.Practices.Prism.Mvvm;

namespace Selsatia.Sollemex.Modules.Commissioning.ViewModels
{
    public partial class OpenedProjectCommissioningButtonViewModel : BindableBase
    {
        private readonly Selsatia.Sollemex.Core.Contracts.IViewController viewController;
        private readonly ICommissioningPopupViewModel commissioningPopupViewModel;
        private PropertyObserver<ICommissioningPopupViewModel> propertyObserver;
        private PropertyObserver<ICommissioningPopupViewModel> boolObserver;

        /// <summary>
        /// Initializes a new instance of the <see cref="OpenedProjectCommissioningButtonViewModel"/> class.
        /// </summary>
        /// <param name="viewController">The view controller.</param>
        /// <param name="commissioningPopupViewModel">The commissioning popup view model.</param>
        /// <param name="propertyObserverFactory">The property observer factory.</param>
        public OpenedProjectCommissioningButtonViewModel(Selsatia.Sollemex.Core.Contracts.IViewController viewController, ICommissioningPopupViewModel commissioningPopupViewModel, IPropertyObserverFactory propertyObserverFactory)
        {
            this.viewController = viewController;
            this.commissioningPopupViewModel = commissioningPopupViewModel;

            // Only IsDownloading changes trigger UpdateUi, so the error and warning flags are
            // re-read when a download starts or stops, not when the list itself changes.
            this.propertyObserver = propertyObserverFactory.Create(commissioningPopupViewModel, "IsDownloading", UpdateUi);

            // Mirrors the popup's window state on each change; nothing copies its current value at
            // construction.
            this.boolObserver = propertyObserverFactory.Create(commissioningPopupViewModel, "IsCommissioningWindowOpen", OpenWindow);
        }

        public bool IsCommissioningWindowOpen
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Gets a value indicating whether the busy indicator is shown.
        /// </summary>
        public bool ShowBusyIndicator
        {
            get { return this.commissioningPopupViewModel.IsDownloading; }
        }

        /// <summary>
        /// <c>true</c> if there are any errors; otherwise, <c>false</c>.
        /// </summary>
        public bool HasErrors
        {
            // An empty list yields false; the list is enumerated again on every read.
            get { return this.commissioningPopupViewModel.CommissiongList.Any(item => item.IsError); }
        }

        /// <summary>
        /// <c>true</c> if there are any warnings; otherwise, <c>false</c>.
        /// </summary>
        public bool HasWarnings
        {
            get { return this.commissioningPopupViewModel.CommissiongList.Any(item => item.IsWarning); }
        }

        /// <summary>
        /// Gets the show commissioning popup command.
        /// </summary>
        /// <value>
        /// The show commissioning popup command.
        /// </value>
        public ICommand ShowCommissioningPopupCommand
        {
            // Each read of this property builds a new command instance.
            get { return new RelayCommand(param => ShowCommissioningPopup(), false); }
        }

        /// <summary>
        /// Opens the commissioning popup unless it is open already.
        /// </summary>
        private void ShowCommissioningPopup()
        {
            if (!viewController.IsCommissioningWindowOpen)
            {
                viewController.OpenCommissioningPopup();
            }
        }

        private void UpdateUi(ICommissioningPopupViewModel item)
        {
            // These properties are computed on each read with no backing field, so bindings see
            // new values only when these notifications are raised.
            RaisePropertyChanged(() => ShowBusyIndicator);
            RaisePropertyChanged(() => HasWarnings);
            RaisePropertyChanged(() => HasErrors);
        }

        private void OpenWindow(ICommissioningPopupViewModel obj)
        {
            IsCommissioningWindowOpen = obj.IsCommissioningWindowOpen;
        }
    }
}
