/*
 * Hosts a Telerik grid of internal data points and passes the grid's editing events to the list
 * view model. A new row is started by the insert button or the view model's BeginInsert event.
 * AddingNew then fills that row with a template built from a fresh model, and RowEditEnded removes
 * templates and adds a committed model as a data point. Cell edits are saved through each row's
 * view model unless monitoring is active, and the insert button stays disabled while monitoring or
 * while a row is being edited. Data is loaded the first time the load handler runs, and a single
 * click on an already selected row starts editing once the double-click interval has passed.
 */
using System;
using System.Drawing.Printing;
using System.Linq;
using System.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Autofac;
using Selsatia.Sollemex.Core.Ui.DataPoints.ViewModels.InternalDataPoints;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Ui.Interfaces.DataPoints;
using Selsatia.Sollemex.Interactivity;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Telerik.Windows.Controls.GridView;
using Selsatia.Sollemex.Universal.Infrastructure;
using Prism.Events;
using Selsatia.Sollemex.Universal;
using Telerik.Windows.Controls;

namespace Selsatia.Sollemex.Core.Ui.DataPoints.Views
{
    /// <summary>
    /// Interaction logic for InternalDataPointList.xaml
    /// </summary>
    public partial class InternalDataPointList : UserControl, IWeakEventListenerHost
    {
        /// <summary>
        /// The constructor casts the injected interface with as, so every member here relies on the
        /// object being this concrete class.
        /// </summary>
        private readonly InternalDataPointListViewModel viewModel;
        /// <summary>
        /// Wraps a model in the row template that the grid receives for a new row.
        /// </summary>
        private readonly Func<IInternalDataPointModel, InternalDataPointTemplate> createTemplate;
        private readonly IEventAggregator eventAggregator;
        /// <summary>
        /// Row view model of the last row that began editing; EnableGdsValueUpdates and
        /// DisableGdsValueUpdates act on its model, not on the cell's own row.
        /// </summary>
        private IInternalDataPointViewModel currentDataPointViewModel;
        /// <summary>
        /// Set once the first delayed load completes; later runs of the load handler only rebind
        /// the grid.
        /// </summary>
        private bool datasAllreadyLoaded = false;

        public InternalDataPointList(IInternalDataPointListViewModel internalDataPointListViewModel,
             Func<IInternalDataPointModel, InternalDataPointTemplate> createTemplate, IEventAggregator eventAggregator, IControlResetter controlresetter)
        {
            this.viewModel = internalDataPointListViewModel as InternalDataPointListViewModel;
            this.createTemplate = createTemplate;
            this.eventAggregator = eventAggregator;
            // Assigned before InitializeComponent so the bindings created from XAML already
            // resolve against the view model.
            this.DataContext = this.viewModel;

            InitializeComponent();

            // The grid calls for BeginInsert and CancelEdit are queued through Dispatch.Action at
            // Normal priority rather than run inside the view model's event.
            viewModel.BeginInsert += (sender, args) => Dispatch.Action(() => this.GridViewInternalDPs.BeginInsert(), DispatcherPriority.Normal);
            // Enables the button directly, bypassing SetInsertButtonEnableFlag and so its
            // IsMonitoring check.
            viewModel.DeletionCompleted += (sender, args) => ButtonInsertInternalDp.IsEnabled = true;
            viewModel.DeleteTemplate += (sender, args) => Dispatch.Action(() => this.GridViewInternalDPs.CancelEdit(), DispatcherPriority.Normal);
            controlresetter.AddUnreachableControl(this);

            this.WeakEventListenerCollection = new WeakEventListenerCollection();
            this.GridViewInternalDPs.PreviewKeyDown += this.GridViewInternalDPsPreviewKeyDown;
            // Reapplies the insert button state on the dispatcher each time IsMonitoring changes;
            // the observer is registered with this control as its host.
            PropertyObserverFactory.CreateStatic(viewModel, () => viewModel.IsMonitoring,
                    m => Dispatch.Action(ConfigureMonitoringUI, DispatcherPriority.Normal)).Register(this);

            this.GridViewInternalDPs.KeyboardCommandProvider = new CustomTelerikDatagridKeyboardCommandProvider(this.GridViewInternalDPs);

            // A selection confirmed elsewhere commits whatever edit is pending in the grid.
            this.eventAggregator.GetEvent<DatapointSelectionConfirmed>().Subscribe(this.DatapointSelectionConfirmedHandler);
        }

        /// <summary>
        /// Builds only the visual tree; the view model, factory and event aggregator stay null and
        /// no handlers are wired.
        /// </summary>
        public InternalDataPointList()
        {
            InitializeComponent();
        }

        public WeakEventListenerCollection WeakEventListenerCollection { get; }

        /// <summary>
        /// Unconditional form used on IsMonitoring changes: starting monitoring disables insertion,
        /// ending it re-enables it.
        /// </summary>
        private void ConfigureMonitoringUI()
        {
            ButtonInsertInternalDp.IsEnabled = !viewModel.IsMonitoring;
        }

        /// <summary>
        /// Monitoring takes precedence: while IsMonitoring is true, enable=true cannot switch the
        /// button on.
        /// </summary>
        private void SetInsertButtonEnableFlag(bool enable)
        {
            if (viewModel.IsMonitoring)
            {
                return;
            }

            ButtonInsertInternalDp.IsEnabled = enable;
        }

        /// <summary>
        /// Any key other than Insert leaves this handler with Handled set to false.
        /// </summary>
        private void GridViewInternalDPsPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Ignore key events from comboboxes
            if (e.OriginalSource is RadComboBoxItem)
            {
                return;
            }

            // Swallow the insert key; only the insert key is marked as handled
            e.Handled = e.Key.Equals(Key.Insert);

            // Commit on return key
            if (e.Key == Key.Return || e.Key == Key.Return)
            {
                this.GridViewInternalDPs.CommitEdit();
            }
        }

        /// <summary>
        /// Publishes a filter event carrying an empty string, then starts the insert; the grid then
        /// raises AddingNew, which HandleBeginInsertAndAddNewDPRowIfValid handles.
        /// </summary>
        private void OnButtonInsertNewInternalDp(object sender, RoutedEventArgs e)
        {
            eventAggregator.GetEvent<DatapointFilterEvent>().Publish(new SelsatiaEventArgs() { Any = string.Empty});
            this.GridViewInternalDPs.BeginInsert();
        }

        /// <summary>
        /// The guard is created for one data point; only when it reports valid does the row get
        /// focus, the selection is published as null, the template is attached and the insert
        /// button is disabled.
        /// </summary>
        private void HandleBeginInsertAndAddNewDPRowIfValid(object sender, GridViewAddingNewEventArgs e)
        {
            using (var datapointGuard = viewModel.CreateDataPointCapabilityGuard(1))
            {
                datapointGuard.IfValidDo(() =>
                {
                    SetFocusOnFirstColumn();
                    eventAggregator.GetEvent<DatapointSelectionEvent>().Publish(new SelsatiaEventArgs() { Any = null });
                    AddInternalDataPointTemplateToGridView(e);
                    SetInsertButtonEnableFlag(false);
                });
            }
        }

        private void SetFocusOnFirstColumn()
        {
            // Puts the current cell on the first column of the current item, which is the row just
            // being added.
            GridViewInternalDPs.CurrentCellInfo = new GridViewCellInfo(GridViewInternalDPs.CurrentItem, GridViewInternalDPs.Columns[0]);
        }

        private void AddInternalDataPointTemplateToGridView(GridViewAddingNewEventArgs e)
        {
            // A new model from the view model is wrapped by the factory, and the grid uses it as
            // the new row's item.
            e.NewObject = createTemplate(viewModel.CreateNewModel());
        }

        /// <summary>
        /// Templates are removed on every row edit end, whether committed or cancelled, so no
        /// placeholder row remains; only a committed template that has a model becomes a data
        /// point.
        /// </summary>
        private void GridViewInternalDPsOnRowEditEnded(object sender, GridViewRowEditEndedEventArgs e)
        {
            var insertItem = e.NewData as InternalDataPointTemplate;
            viewModel.RemoveTemplates();

            if (insertItem?.Model != null && e.EditAction == GridViewEditAction.Commit)
            {
                viewModel.AddDataPoint(insertItem.Model);
            }

            SetInsertButtonEnableFlag(true);
        }

        private void GridViewInternalDPsOnCellEditEnded(object sender, GridViewCellEditEndedEventArgs e)
        {
            // Undoes the DisableGdsValueUpdates call made in BeginningEdit for the NewValue
            // column.
            EnableGdsValueUpdates(e.Cell);

            // A cancelled cell also cancels the row edit, at Background priority after the grid has
            // finished the cell. CanExecute is checked because by then no row may be in edit.
            if (e.EditAction == GridViewEditAction.Cancel)
            {
                // A cancelled cell also cancels the row edit. This runs at Background priority,
                // after the grid has finished with the cell, and CanExecute is checked because by
                // then no row may still be in edit.
                Dispatch.Action(() =>
                {
                    if (RadGridViewCommands.CancelRowEdit.CanExecute(null))
                    {
                        RadGridViewCommands.CancelRowEdit.Execute(null);
                    }
                }, DispatcherPriority.Background);
            }

            // Only rows of existing data points carry an InternalDataPointViewModel; template rows
            // skip this block.
            if (e.Cell.DataContext is InternalDataPointViewModel model)
            {
                // Safe new value to reset it if editing is cancelled
                if (e.EditAction == GridViewEditAction.Cancel)
                {
                    viewModel.SetNewGdsValue(e.Cell.DataColumn.UniqueName, model);
                }

                if (!viewModel.IsMonitoring)
                {
                    // Outside monitoring, each finished cell edit is saved at once, and this
                    // includes a cancelled one.
                    model.SaveCommand.Execute(null);
                }
                else
                {
                    // Cancel the edit. otherwise the changed value could be cancelled with ESC key
                    Dispatch.Action(() => RadGridViewCommands.CancelRowEdit.Execute(null), DispatcherPriority.Background);
                }

                SetInsertButtonEnableFlag(true);
            }
            e.Handled = true;
        }

        private void GridViewInternalDPsOnBeginningEdit(object sender, GridViewBeginningEditRoutedEventArgs e)
        {
            // Set to null for template rows; the button is then left as AddingNew set it.
            currentDataPointViewModel = e.Row.DataContext as InternalDataPointViewModel;

            if (currentDataPointViewModel != null)
            {
                SetInsertButtonEnableFlag(false);
            }

            DisableGdsValueUpdates(e.Cell);
            // Scrolls the row being edited into view.
            e.Row.BringIntoView();
        }

        private void EnableGdsValueUpdates(GridViewCell cell)
        {
            // Matches a column whose UniqueName ends with the resolved property name of
            // MonitorValues.NewValue.
            if (cell?.DataColumn.UniqueName != null && cell.DataColumn.UniqueName.EndsWith(PropertyNameResolver.GetPropertyName(() => currentDataPointViewModel.Model.MonitorValues.NewValue)))
            {
                currentDataPointViewModel.Model.MonitorValues.EnableGdsValueUpdates();
            }
        }

        private void DisableGdsValueUpdates(GridViewCell cell)
        {
            if (cell?.DataColumn.UniqueName != null && cell.DataColumn.UniqueName.EndsWith(PropertyNameResolver.GetPropertyName(() => currentDataPointViewModel.Model.MonitorValues.NewValue)))
            {
                currentDataPointViewModel.Model.MonitorValues.DisableGdsValueUpdates();
            }
        }

        /// <summary>
        /// On the first run the handler hooks the host's size changes, shows the busy indicator and
        /// hands LoadDataContext to DelayedOperation together with a completion callback, the
        /// dispatcher, an emptiness check on the collection and 1500.
        /// </summary>
        private void DataPointList_OnInitialized(object sender, RoutedEventArgs e)
        {
            if (!datasAllreadyLoaded)
            {
                // Looks up the ancestor UserControl by its name; if none is found, sender is null
                // and the height step is skipped.
                var datapointHost = UiHelper.GetVisualParents<UserControl>(this).FirstOrDefault(u => u.Name.Equals("UserControlDatapointHost"));
                if (datapointHost != null)
                {
                    datapointHost.SizeChanged += DatapointHost_SizeChanged;
                }

                viewModel.ShowBusyIndicator = true;

                DelayedOperation.Execute(viewModel.LoadDataContext, () =>
                {
                    viewModel.ShowBusyIndicator = false;
                    datasAllreadyLoaded = true;
                    // Applies the host height once after loading, without waiting for a resize.
                    DatapointHost_SizeChanged(datapointHost, null);
                }, this.Dispatcher, () => viewModel.DataPointViewModelCollection.IsEmpty(), 1500);
            }
            else
            {
                this.GridViewInternalDPs.Rebind();
            }
        }

        /// <summary>
        /// The grid's own delete is always cancelled, and the view model's delete command runs in
        /// its place.
        /// </summary>
        private void GridViewKnxGaDPs_OnDeleting(object sender, GridViewDeletingEventArgs e)
        {
            e.Cancel = true;
            viewModel.DeleteDataPointsCommandExecuted();
        }

        /// <summary>
        /// Unloading drops leftover templates and re-enables insertion unless monitoring is active.
        /// </summary>
        private void InternalDataPointList_OnUnloaded(object sender, RoutedEventArgs e)
        {
            viewModel.CleanUpTemplates();
            SetInsertButtonEnableFlag(true);
        }

        private void DatapointHost_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Set max height of current control to height of parental control
            Dispatch.Action(() => { if (sender != null) this.MaxHeight = ((UserControl)sender).ActualHeight; }, DispatcherPriority.Background);
            Dispatch.Action(() => this.GridViewInternalDPs.Items.Refresh(), DispatcherPriority.Background);
        }

        /// <summary>
        /// Set by a single click and cleared by a double click or once the delayed operation has
        /// finished, so StartEdit only acts on a click that was not part of a double click.
        /// </summary>
        private bool editReady;

        private void GridViewKnxGaDPs_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // only if ctrl or shift is not pressed - because of selection
            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl) || Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
            {
                return;
            }

            // Only a click on a row that is already selected schedules an edit; a first click on
            // another row just selects it.
            if (e.ClickCount == 1)
            {
                editReady = true;
                var originalSource = e.OriginalSource as DependencyObject;
                if (originalSource != null)
                {
                    var row = UiHelper.GetVisualParent<GridViewRow>(originalSource);
                    if (row != null && row.IsSelected)
                    {
                        // The wait passed is the system double-click time plus 100, for example
                        // 600 for a 500 ms setting, which leaves room for a second click to clear
                        // editReady first.
                        DelayedOperation.Execute(this.StartEdit,
                            () => editReady = false,
                            this.Dispatcher,
                            () => true,
                            (int)System.Windows.Forms.SystemInformation.DoubleClickTime + 100);
                    }
                }
            }
            else
            {
                editReady = false;
            }
        }

        private void StartEdit()
        {
            if (editReady)
            {
                RadGridViewCommands.BeginEdit.Execute(null);
            }
        }

        /// <summary>
        /// Commits the row being edited so that it ends before the confirmed selection takes
        /// effect.
        /// </summary>
        private void DatapointSelectionConfirmedHandler(SelsatiaEventArgs obj)
        {
            this.GridViewInternalDPs.CommitEdit();
        }
    }
}
