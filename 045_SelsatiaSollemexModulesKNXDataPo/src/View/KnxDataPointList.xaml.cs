/*
 * Code-behind for a KNX group-address data point list shown in a Telerik RadGridView; it connects
 * grid editing, insertion, deletion and clipboard commands to a list view model. The constructor
 * subscribes to view-model events, Prism aggregator events and grid input events, and the
 * project-closed handler detaches them again. A new row starts as a template built by the injected
 * factory, and it becomes a real data point only when its row edit commits with a model. The
 * insert button is disabled while a template or edit is open and re-enabled afterwards through
 * SetInsertButtonEnableFlag, which leaves the button alone while monitoring. Data is loaded once,
 * behind a busy indicator, on the first initialization; later initializations only rebind the
 * grid.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Ui.DataPoints.Views;
using Selsatia.Sollemex.Core.Ui.Interfaces;
using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;
using Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces;
using Selsatia.Sollemex.Modules.KNXDataPoint.ViewModels.KnxGaDataPoints;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Interactivity;
using Prism.Events;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Input;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.View
{
    /// <summary>
    /// Interaktionslogik für KnxDataPointList
    /// </summary>
    public partial class KnxDataPointList : IWeakEventListenerHost
    {
        /// <summary>
        /// Holds the concrete view model; the constructor's cast throws InvalidCastException if
        /// another IKnxDataPointListViewModel implementation is injected.
        /// </summary>
        private readonly KnxDataPointListViewModel viewModel;
        /// <summary>
        /// Factory that wraps a freshly created model into the template object the grid shows as
        /// its new row.
        /// </summary>
        private readonly Func<IKnxDataPointModel, KnxDataPointViewModelTemplate> createTemplate;
        private readonly IEventAggregator eventAggregator;
        /// <summary>
        /// Row view model whose edit began last; both GDS value helpers read it, so enable and
        /// disable act on the same model. It is not cleared when the edit ends.
        /// </summary>
        private IKnxDataPointViewModel currentDataPointViewModel;
        /// <summary>
        /// Becomes true only in the completion callback of the first load, so later OnInitialized
        /// calls rebind instead of loading again.
        /// </summary>
        private bool datasAllreadyLoaded;
        /// <summary>
        /// Set by a single click and cleared by a multi-click or by the delayed edit's completion,
        /// so a double click cancels a pending delayed BeginEdit.
        /// </summary>
        private bool editReady;
        /// <summary>
        /// Ancestor control whose height caps this control; stays null if no ancestor with the
        /// expected name exists.
        /// </summary>
        private UserControl datapointHost;
        /// <summary>
        /// Both tokens are disposed in ProjectClosed to end the aggregator subscriptions.
        /// </summary>
        private SubscriptionToken selectionToken;
        private SubscriptionToken closedToken;

        public KnxDataPointList(IKnxDataPointListViewModel knxDataPointListViewModel,
            Func<IKnxDataPointModel, KnxDataPointViewModelTemplate> createTemplate, IEventAggregator eventAggregator,
            IControlResetter controlResetter)
        {
            // Created before the Register(this) calls below, which receive this control as the
            // IWeakEventListenerHost.
            WeakEventListenerCollection = new WeakEventListenerCollection();

            viewModel = (KnxDataPointListViewModel)knxDataPointListViewModel;
            this.createTemplate = createTemplate;
            this.eventAggregator = eventAggregator;

            // Set before InitializeComponent so XAML bindings resolve against the view model from
            // the start.
            DataContext = viewModel;

            // Keeps the insert button disabled for as long as the view model shows its busy
            // indicator.
            PropertyObserverFactory.CreateStatic(viewModel,
                () => viewModel.ShowBusyIndicator, vm => buttonInsertKnxGaDp.IsEnabled = !vm.ShowBusyIndicator,
                    false)
                .Register(this);

            InitializeComponent();

            // These three handlers each queue their grid or button action through Dispatch, and
            // ProjectClosed removes them.
            viewModel.BeginInsert += BeginInsertIntoDpView;
            viewModel.DeletionCompleted += EnableInsert;
            viewModel.DeleteTemplate += CancelEdit;
            gridViewKnxGaDPs.PreviewKeyDown += GridViewKnxGaDPsPreviewKeyDown;

            // Any change of IsMonitoring recomputes the button state on the dispatcher, so
            // monitoring blocks insertion directly rather than through SetInsertButtonEnableFlag.
            PropertyObserverFactory.CreateStatic(viewModel, () => viewModel.IsMonitoring,
                    m => Dispatch.Action(ConfigureMonitoringUI, DispatcherPriority.Normal, true), false)
                .Register(this);

            controlResetter.AddUnreachableControl(this);

            gridViewKnxGaDPs.KeyboardCommandProvider = new CustomTelerikDatagridKeyboardCommandProvider(gridViewKnxGaDPs);
            // A selection confirmed elsewhere commits the grid's pending edit.
            selectionToken = eventAggregator.GetEvent<DatapointSelectionConfirmed>().Subscribe(DatapointSelectionConfirmedHandler);
            gridViewKnxGaDPs.MouseRightButtonDown += GridViewKnxGaDPsMouseRightButtonDown;
            // On project close the control detaches all its subscriptions and its DataContext.
            closedToken = eventAggregator.GetEvent<ClosedProjectEvent>().Subscribe(ProjectClosed);
        }

        /// <summary>
        /// Builds only the visual tree; viewModel and the other fields stay null and no events are
        /// subscribed.
        /// </summary>
        public KnxDataPointList()
        {
            InitializeComponent();
        }

        public WeakEventListenerCollection WeakEventListenerCollection { get; }

        private void ConfigureMonitoringUI()
        {
            buttonInsertKnxGaDp.IsEnabled = !viewModel.IsMonitoring;
        }

        private void GridViewKnxGaDPsPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Keys coming from a combo box item inside a cell are left alone so the combo box
            // handles its own navigation.
            if (e.OriginalSource is RadComboBoxItem)
            {
                return;
            }

            // Only the Insert key is swallowed here; every other key continues to the grid.
            e.Handled = e.Key.Equals(Key.Insert);

            //Workaround for TeleriK....
            if (e.Key == Key.Return || e.Key == Key.Return)
            {
                gridViewKnxGaDPs.CommitEdit();
            }
        }

        private void GridViewKnxGaDPsMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A right click discards any open edit instead of committing it.
            gridViewKnxGaDPs.CancelEdit();
        }

        /// <summary>
        /// On Button "InsertKnxGaDp" Click
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void OnButtonInsertKnxGaDp(object sender, RoutedEventArgs e)
        {
            // The filter event is published before BeginInsert, which makes the grid raise the
            // adding-new event handled by HandleBeginInsertAndAddNewDPRowIfValid.
            eventAggregator.GetEvent<DatapointFilterEvent>().Publish(new SelsatiaEventArgs { Any = string.Empty });
            gridViewKnxGaDPs.BeginInsert();
        }

        /// <summary>
        /// Sets if the insert button is enabled
        /// </summary>
        /// <param name="enable">Property for enable the button</param>
        private void SetInsertButtonEnableFlag(bool enable)
        {
            // While monitoring, the button is driven only by ConfigureMonitoringUI and the direct
            // setters, so this flag request is ignored.
            if (viewModel.IsMonitoring)
            {
                return;
            }

            buttonInsertKnxGaDp.IsEnabled = enable;
        }

        /// <summary>
        /// Method called when inserting a new data point
        /// </summary>
        private void HandleBeginInsertAndAddNewDPRowIfValid(object sender, GridViewAddingNewEventArgs e)
        {
            // When the view model refuses creation, no template is supplied and the button state
            // is left unchanged.
            if (!viewModel.CanCreateItems())
            {
                return;
            }

            // The guard is asked about capacity for exactly one new data point; the setup runs
            // only if it is valid, and the using block disposes it afterwards.
            using (var guard = viewModel.CreateDataPointCapabilityGuard(1))
            {
                guard.IfValidDo(() =>
                {
                    SetFocusOnFirstColumn();
                    // A selection event with null is published before the template is handed to
                    // the grid.
                    eventAggregator.GetEvent<DatapointSelectionEvent>().Publish(new SelsatiaEventArgs { Any = null });
                    AddKnxDataPointTemplateToGridView(e);
                    SetInsertButtonEnableFlag(false);
                });
            }
        }

        private void SetFocusOnFirstColumn()
        {
            // Moves the current cell to column 0 of the current item; this throws if the grid has
            // no columns.
            gridViewKnxGaDPs.CurrentCellInfo = new GridViewCellInfo(gridViewKnxGaDPs.CurrentItem, gridViewKnxGaDPs.Columns[0]);
        }

        /// <summary>
        /// Method for inserting and setting up a
        /// KnxDatapointTemplate
        /// </summary>
        /// <param name="e">Event throwed by inserting new KnxGaDataPoints</param>
        private void AddKnxDataPointTemplateToGridView(GridViewAddingNewEventArgs e)
        {
            // The template receives a new model and this list's physical device; assigning
            // NewObject makes the grid show it as the row being inserted.
            var template = createTemplate(viewModel.CreateNewModel());
            template.SetDeviceModel(viewModel.PhysicalDevice);
            e.NewObject = template;
        }

        /// <summary>
        /// Method called when editing of a row ended
        /// </summary>
        private void GridViewKnxGaDPsOnRowEditEnded(object sender,GridViewRowEditEndedEventArgs e)
        {
            // Only committed template rows with a model are added; cancelled inserts and edits of
            // existing rows skip this step.
            if (e.NewData is KnxDataPointViewModelTemplate template && template.Model != null && e.EditAction == GridViewEditAction.Commit)
            {
                //Add new ga if the data manually got added to the grid
                viewModel.AddDataPoint(template.Model);
            }

            // Templates are removed on every row edit end, committed or not, before insertion is
            // allowed again.
            viewModel.RemoveTemplates();
            SetInsertButtonEnableFlag(true);
        }

        private void GridViewKnxGaDPsOnBeginningEdit(object sender, GridViewBeginningEditRoutedEventArgs e)
        {
            // Yields null for rows whose DataContext is not a KnxDataPointViewModel; then the
            // button is left as is and the GDS value helpers do nothing.
            currentDataPointViewModel = e.Row.DataContext as KnxDataPointViewModel;
            if (currentDataPointViewModel != null)
            {
                SetInsertButtonEnableFlag(false);
            }

            DisableGdsValueUpdates(e.Cell);

            e.Row.BringIntoView();
        }

        /// <summary>
        /// Method stops update of GdsValue if cell edit starts
        /// </summary>
        /// <param name="cell">Name of current selected cell</param>
        private void DisableGdsValueUpdates(GridViewCell cell)
        {
            // Only cells of columns whose UniqueName ends in "NewValue" pause updates; for example
            // a "GdsNewValue" column matches and a "GdsValue" column does not.
            if (cell?.DataColumn?.UniqueName != null &&
                currentDataPointViewModel != null &&
                cell.DataColumn.UniqueName.EndsWith("NewValue", StringComparison.Ordinal))
            {
                currentDataPointViewModel.Model.MonitorValues.DisableGdsValueUpdates();
            }
        }

        /// <summary>
        /// If Cell editing ended attached to the datacontext an new value will be set on datapointmodel level
        /// </summary>
        /// <param name="sender">GridView</param>
        /// <param name="e">Cell</param>
        private void GridViewKnxGaDPsOnCellEditEnded(object sender, GridViewCellEditEndedEventArgs e)
        {
            // Updates resume before the edit action is examined, so they restart whether the cell
            // was committed or cancelled.
            EnableGdsValueUpdates(e.Cell);

            if (e.EditAction == GridViewEditAction.Cancel)
            {
                // Cancelling one cell also cancels the whole row edit, deferred to Background
                // priority so it runs after the grid finishes this event.
                Dispatch.Action(() =>
                                {
                                    RadGridViewCommands.CancelRowEdit.Execute(null);
                                }, DispatcherPriority.Background, true);
            }

            if (e.Cell.DataContext is KnxDataPointViewModel model)
            {
                if (e.EditAction == GridViewEditAction.Commit)
                {
                    // The column's unique name tells the view model which value the committed cell
                    // carries.
                    viewModel.SetNewGdsValue(e.Cell.DataColumn.UniqueName, model);
                }

                // Outside monitoring the model is saved after every cell edit end, including
                // cancelled ones; during monitoring the row edit is cancelled instead.
                if (!viewModel.IsMonitoring)
                {
                    model.SaveCommand.Execute(null);
                }
                else
                {
                    Dispatch.Action(() =>
                                    {
                                        RadGridViewCommands.CancelRowEdit.Execute(null);
                                    }, DispatcherPriority.Background, true);
                }

                SetInsertButtonEnableFlag(true);
            }
        }

        /// <summary>
        /// Method enables update of GdsValue if cell edit ended
        /// </summary>
        /// <param name="cell">Name of current selected cell</param>
        private void EnableGdsValueUpdates(GridViewCell cell)
        {
            if (cell?.DataColumn?.UniqueName != null &&
                currentDataPointViewModel != null &&
                cell.DataColumn.UniqueName.EndsWith("NewValue", StringComparison.Ordinal))
            {
                currentDataPointViewModel.Model.MonitorValues.EnableGdsValueUpdates();
            }
        }

        /// <summary>
        /// Called when the control is loaded.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The RoutedEventArgs instance containing the event data.</param>
        private void KnxDataPointList_OnInitialized(object sender, RoutedEventArgs e)
        {
            if (!datasAllreadyLoaded)
            {
                //find datapointhost
                datapointHost =
                    this.GetVisualParents<UserControl>(null).FirstOrDefault(u => u.Name.Equals("UserControlDatapointHost"));
                if (datapointHost != null)
                {
                    datapointHost.SizeChanged += DatapointHost_SizeChanged;
                }

                // The busy indicator stays on until the completion callback of the delayed load
                // clears it.
                viewModel.ShowBusyIndicator = true;
                DelayedOperation.Execute(() =>
                {
                    viewModel.LoadDataContext();
                }, () =>
                   {
                       viewModel.ShowBusyIndicator = false;
                       datasAllreadyLoaded = true;
                       // Applies the host height once after loading; with no host the sender is
                       // null and MaxHeight stays unchanged.
                       DatapointHost_SizeChanged(datapointHost, null);
                   // Sets the automation id from the device's logical name, for example
                   // "datapointlistcontrol.Dev1" for a device named Dev1.
                   SetValue(System.Windows.Automation.AutomationProperties.AutomationIdProperty, $"datapointlistcontrol.{viewModel.PhysicalDevice.LogicalName}");
                   }, Dispatcher, () => { return viewModel.DataPointViewModelCollection.IsEmpty(); }, 1500);
            }
            else
            {
                // On later initializations the already loaded data is only rebound.
                gridViewKnxGaDPs.Rebind();
            }
        }

        private void GridViewKnxGaDPs_OnDeleting(object sender, GridViewDeletingEventArgs e)
        {
            // The grid's own deletion is always cancelled; removal goes through the view model,
            // whose DeletionCompleted event re-enables the insert button via EnableInsert.
            e.Cancel = true;

            // Any open edit is cancelled before the selected data points are deleted.
            gridViewKnxGaDPs.CancelEdit();

            if (viewModel.CanDeleteItems())
            {
                viewModel.DeleteDataPointsCommandExecuted();
            }
        }

        private void CopyCommandBinding_OnCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Copy and paste availability comes entirely from the view model's current state.
            e.CanExecute = viewModel.CanCopyItems();
        }

        private void CopyCommandBinding_OnExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            viewModel.CopyDataPointsCommandExecuted();
        }

        private void PasteCommandBinding_OnCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = viewModel.CanPasteItems();
        }

        private void PasteCommandBinding_OnExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            viewModel.PasteDataPointsCommandExecuted();
        }

        /// <summary>
        /// Called when the user control will be unloaded
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The RoutedEventArgs instance containing the event data.</param>
        private void KnxDataPointList_OnUnloaded(object sender, RoutedEventArgs e)
        {
            // Unloading discards unfinished template rows so they do not survive into the next
            // load of the control.
            viewModel.CleanUpTemplates();
            SetInsertButtonEnableFlag(true);
        }

        private void DatapointHost_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            //Set device max height and set it to the control
            Dispatch.Action(() =>
                            {
                                // Sender is null when no host was found; then only the refresh
                                // below takes effect.
                                if (sender != null)
                                {
                                    MaxHeight = ((UserControl)sender).ActualHeight;
                                }
                            }, DispatcherPriority.Background, true);

            Dispatch.Action(() =>
                            {
                                // Refreshes the grid items after the height change, also at
                                // Background priority.
                                gridViewKnxGaDPs.Items.Refresh();
                            }, DispatcherPriority.Background, true);
        }

        /// <summary>
        /// Called if mouse left button is pressed
        /// Fix for large number of datapoints
        /// and datapointlist is slow by attaching the mouse click event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GridViewKnxGaDPs_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // With Ctrl or Shift held the click only extends the selection, so no delayed edit is
            // scheduled.
            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)
             || Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
            {
                return;
            }

            // A single click arms editReady; any click with a higher count disarms it.
            if (e.ClickCount == 1)
            {
                editReady = true;
                if (e.OriginalSource is DependencyObject originalSource)
                {
                    var row = originalSource.GetVisualParent<GridViewRow>();

                    // Only a click on an already selected row schedules editing. The delay is the
                    // system double-click time plus 100 ms (500 ms gives 600 ms), so the second
                    // click of a double click clears editReady before StartEdit runs.
                    if (row != null && row.IsSelected)
                    {
                        DelayedOperation.Execute(StartEdit, () => { editReady = false; }, Dispatcher, () => { return true; },
                            System.Windows.Forms.SystemInformation.DoubleClickTime + 100);
                    }
                }
            }
            else
            {
                editReady = false;
            }
        }

        /// <summary>
        /// Starts edit ready
        /// </summary>
        private void StartEdit()
        {
            // Skipped when a later multi-click has cleared the flag while the delayed edit was
            // pending.
            if (editReady)
            {
                RadGridViewCommands.BeginEdit.Execute(null);
            }
        }

        private void DatapointSelectionConfirmedHandler(SelsatiaEventArgs obj)
        {
            gridViewKnxGaDPs.CommitEdit();
        }

        /// <summary>
        /// On event for inserting new datapoint into grid
        /// via Context Menu
        /// </summary>
        private void BeginInsertIntoDpView(object sender, EventArgs e)
        {
            // Insertion requested by the view model is queued on the dispatcher at Normal priority
            // and then follows the same path as the insert button.
            Dispatch.Action(() =>
                            {
                                gridViewKnxGaDPs.BeginInsert();
                            }, DispatcherPriority.Normal, true);
        }

        /// <summary>
        /// Set insert button to enable
        /// via after deletion of datapoint
        /// </summary>
        private void EnableInsert(object sender, EventArgs e)
        {
            Dispatch.Action(() =>
                            {
                                buttonInsertKnxGaDp.IsEnabled = true;
                            }, DispatcherPriority.Normal, true);
        }

        /// <summary>
        /// Cancel edit
        /// via when edit canceled of template
        /// </summary>
        private void CancelEdit(object sender, EventArgs e)
        {
            Dispatch.Action(() =>
                            {
                                gridViewKnxGaDPs.CancelEdit();
                            }, DispatcherPriority.Normal, true);
        }

        private void ProjectClosed(SelsatiaEventArgs obj)
        {
            // The DataContext is cleared first so the bindings let go of the view model before the
            // handlers are removed.
            DataContext = null;
            viewModel.BeginInsert -= BeginInsertIntoDpView;
            viewModel.DeletionCompleted -= EnableInsert;
            viewModel.DeleteTemplate -= CancelEdit;
            gridViewKnxGaDPs.PreviewKeyDown -= GridViewKnxGaDPsPreviewKeyDown;
            selectionToken.Dispose();
            gridViewKnxGaDPs.MouseRightButtonDown -= GridViewKnxGaDPsMouseRightButtonDown;
            if (datapointHost != null)
            {
                datapointHost.SizeChanged -= DatapointHost_SizeChanged;
            }
            // The close token is disposed inside its own handler, so any later close event no
            // longer reaches this control.
            closedToken.Dispose();
        }
    }
}
