/*
 * Code-behind for the group-address information list, which wires the view model to the file
 * dialog, project events and the grid. The import button starts disabled. A property observer
 * enables it once AddressinformationViewModelCollection becomes non-null, then disposes itself.
 * The first load waits until the parent UserControl has a non-zero height; opening a project
 * reloads the same way, and closing a project disposes the view model. The import button opens a
 * file dialog and runs the import command, and a row button publishes a DatapointFilterEvent
 * carrying that row's value.
 */
namespace Selsatia.Sollemex.Modules.KNXDataPoint.View
{
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Threading;
    using Selsatia.Sollemex.Interactivity;
    using Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces;
    using Selsatia.Sollemex.Modules.KNXDataPoint.ViewModels.GaInformations;
    using Selsatia.Sollemex.Universal.FileDialog;
    using Selsatia.Sollemex.Universal.Helper;
    using Selsatia.Sollemex.Universal.Interfaces.Helper;
    using Selsatia.Sollemex.Universal.Mvvm;
    using System.Linq.Expressions;
    using Selsatia.Sollemex.Universal.Infrastructure;
    using Telerik.Windows.Controls.GridView;
    using Telerik.Windows;
    using Prism.Events;

    /// <summary>
    /// Interaction logic for KnxGroupAddressInformationList.xaml
    /// </summary>
    public partial class KnxGroupAddressInformationList : UserControl
    {
        private readonly KnxGroupAddressInformationListViewModel viewModel;

        private readonly IOpenFileDialog openDialog;

        private readonly IEventAggregator eventAggregator;

        private readonly PropertyObserver<KnxGroupAddressInformationListViewModel> groupAddressNullObserver;

        /// <summary>
        /// Initializes a new instance of the <see cref="KnxGroupAddressInformationList"/> class.
        /// </summary>
        public KnxGroupAddressInformationList()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="KnxGroupAddressInformationList"/> class.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        /// <param name="openFileDialog">The open File dialog.</param>
        /// <param name="propertyObserverFactory">Factory Method to Create a Property Observer.</param>
        public KnxGroupAddressInformationList(IKnxGroupAddressInformationListViewModel viewModel, IOpenFileDialog openFileDialog, IPropertyObserverFactory propertyObserverFactory, IEventAggregator eventAggregator)
        {
            // The injected interface is cast to the concrete view model, so any other
            // implementation throws InvalidCastException here. The concrete type is what the
            // observer, LoadCollection and the other members below use.
            this.viewModel = (KnxGroupAddressInformationListViewModel)viewModel;
            this.DataContext = this.viewModel;
            this.openDialog = openFileDialog;
            this.eventAggregator = eventAggregator;
            this.groupAddressNullObserver = propertyObserverFactory.Create(this.viewModel, () => this.viewModel.AddressinformationViewModelCollection, this.HandleImportButtonActivation);
            this.InitializeComponent();
            // Only HandleImportButtonActivation turns this back on, after the collection exists.
            this.buttonImport.IsEnabled = false;
            // The project event subscriptions are made only at run time, not in the XAML designer.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                this.eventAggregator.GetEvent<ClosedProjectEvent>().Subscribe((ignore) => this.OnProjectClosed());
                this.eventAggregator.GetEvent<OpenedProjectEvent>().Subscribe((ignore) => this.OnOpenProject());
            }

            // Loading is deferred until the parent UserControl has been laid out; the handler
            // removes itself after the first non-zero height.
            UiHelper.GetVisualParent<UserControl>(this).SizeChanged += this.VisualParentSizeChanged;
        }

        private void VisualParentSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // ActualHeight is 0 before the first layout pass. Zero-height changes are ignored and
            // the handler stays attached.
            if (Math.Abs(((UserControl)sender).ActualHeight) > 0)
            {
                this.AddHeightBindingForVistualization();
                ((UserControl)sender).SizeChanged -= this.VisualParentSizeChanged;

                // The arguments match those in OnOpenProject: the load action, an action that
                // hides the busy indicator, the dispatcher, a predicate that is true while the
                // collection view is null or empty, and 1500.
                DelayedOperation.Execute(() =>
                {
                    this.viewModel.LoadCollection();
                }, () =>
                {
                    this.viewModel.ShowBusyIndicator = false;
                }, this.Dispatcher, () => this.viewModel.AddressInformationListCollectionView == null || this.viewModel.AddressInformationListCollectionView.IsEmpty, 1500);
            }
        }

        private void AddHeightBindingForVistualization()
        {
            // Binding this control's height to the parent's ActualHeight gives the grid a bounded
            // height instead of an unbounded one, which virtualizing panels need.
            var heightBinding = new Binding
            {
                Path = new PropertyPath("ActualHeight"),
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(UserControl), 1),
            };

            this.SetBinding(HeightProperty, heightBinding);
        }
        private void OnOpenProject()
        {
            DelayedOperation.Execute(
                            () =>
                            {
                                this.viewModel.LoadCollection();
                                this.gridViewGroupaddressinfos.Rebind(); // batchedGridView Rebind to update busy indicator
                            }, () =>
                            {
                                this.viewModel.ShowBusyIndicator = false;
                            }, this.Dispatcher, () => this.viewModel.AddressInformationListCollectionView == null || this.viewModel.AddressInformationListCollectionView.IsEmpty, 1500);
        }

        /// <summary>
        /// The cast to NotifyBindableBase is only there to reach Dispose. OnOpenProject later calls
        /// LoadCollection on this same instance.
        /// </summary>
        private void OnProjectClosed()
        {
            ((NotifyBindableBase)this.viewModel).Dispose();
        }

        private void HandleImportButtonActivation(KnxGroupAddressInformationListViewModel listViewModel)
        {
            // The observer can fire on every change of the collection property, but only the first
            // non-null value acts. Because the observer is then disposed, a later reset to null
            // does not disable the button again.
            if (listViewModel.AddressinformationViewModelCollection != null)
            {
                Dispatch.Action(() => this.buttonImport.IsEnabled = true);
                this.groupAddressNullObserver.Dispose();
            }
        }

        private void OpenImportKnxFileDialog(object sender, RoutedEventArgs e)
        {
            // The first application window is disabled while the modal dialog is open. It is
            // re-enabled whether the user picks a file or cancels.
            var uiForBusyIndicator = Application.Current.Windows[0];
            this.openDialog.Title = Properties.Resources.ImportKnxTitle;
            this.openDialog.Filter = Properties.Resources.ImportKnxFilter;

            if (uiForBusyIndicator != null)
            {
                uiForBusyIndicator.IsEnabled = false;
            }

            if (this.openDialog.ShowDialog() == true)
            {
                // The view model's loading hints are set before the import is scheduled.
                this.viewModel.SetHintsForLoading();
                // The selected path goes to the import command. No completion action is passed
                // (null), unlike the two loading calls.
                DelayedOperation.Execute(() => this.viewModel.ImportKnxCommand.Execute(this.openDialog.FileName), null, this.Dispatcher, () => this.viewModel.AddressInformationListCollectionView == null || this.viewModel.AddressInformationListCollectionView.IsEmpty, 1500);
            }

            if (uiForBusyIndicator != null)
            {
                uiForBusyIndicator.IsEnabled = true;
            }
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            // The method walks up from the clicked button to its GridViewRow and takes that row's
            // DataContext. If no row is found, or the item is not an
            // IGroupAddressInformationViewModel, nothing is published.
            var groupAddress = (UiHelper.GetVisualParent<GridViewRow>(sender as Button) as FrameworkElement)?.DataContext as IGroupAddressInformationViewModel;
            if (groupAddress != null)
            {
                // The filter text travels in the Any property and is the row's styled display
                // value.
                this.eventAggregator.GetEvent<DatapointFilterEvent>().Publish(new SelsatiaEventArgs() { Any = groupAddress.DisplayValue.StyledValue });
            }
        }
    }
}
