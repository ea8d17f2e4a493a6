using Selsatia.Sollemex.Core.Ui.Interfaces.DataPoints;
using Selsatia.Sollemex.Modules.KNXDataPoint.ViewModels;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Selsatia.Sollemex.Interactivity;
using Selsatia.Sollemex.Universal.Infrastructure;
using Prism.Events;
using System.Windows.Threading;
using Selsatia.Sollemex.Core.Ui.DataPoints.Views;
using Selsatia.Sollemex.Core.Ui.Interfaces;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using GridViewRow = Telerik.Windows.Controls.GridView.GridViewRow;
using System.Windows.Automation;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.View
{
	/// <summary>
	/// Interaction logic for InternalDataPointList.xaml
	/// </summary>
	public partial class InternalDataPointList : IWeakEventListenerHost
	{
		/// <summary>
		/// Cast of the injected interface; only the designer constructor leaves this null, and
		/// every handler below assumes it is set.
		/// </summary>
		private readonly InternalDataPointListViewModel viewModel;
		private readonly Func<IInternalDataPointModel, InternalDataPointTemplate> createTemplate;
		private readonly IEventAggregator eventAggregator;
		private SubscriptionToken selectionToken;
		private SubscriptionToken closeToken;
		private IInternalDataPointViewModel currentDataPointViewModel;
		private bool datasAllreadyLoaded;
		private bool editReady;
		private UserControl datapointHost;

		/// <summary>
		///     Initializes a new instance of the <see cref="InternalDataPointList" /> class.
		/// </summary>
		/// <param name="internalDataPointListViewModel">The view model.</param>
		/// <param name="createTemplate">The create template.</param>
		/// <param name="eventAggregator"></param>
		/// <param name="controlresetter"></param>
		public InternalDataPointList(IInternalDataPointListViewModel internalDataPointListViewModel,
			Func<IInternalDataPointModel, InternalDataPointTemplate> createTemplate, IEventAggregator eventAggregator,
			IControlResetter controlresetter)
		{
			// If the injected view model is not an InternalDataPointListViewModel this is null and
			// the subscriptions below throw.
			this.viewModel = internalDataPointListViewModel as InternalDataPointListViewModel;
			this.createTemplate = createTemplate;
			this.eventAggregator = eventAggregator;
			DataContext = viewModel;
			// DataContext is set before InitializeComponent so the grid's ItemsSource binding
			// resolves on first layout.
			InitializeComponent();

			// Providing the same functionality as the other datapoint views (eg. Functional DPs)
			// when new DP's are added (via 'insert' key on keyboard, or 'insert' button on UI).
			viewModel.BeginInsert += BeginInsertIntoDpView;
			// Deleting cancels the grid's own delete, so the insert button is re-enabled through
			// this event rather than through RowEditEnded.
			viewModel.DeletionCompleted += EnableInsert;
			viewModel.DeleteTemplate += CancelEdit;

			// Registered with the control resetter at construction so it is included from the
			// start.
			controlresetter.AddUnreachableControl(this);
			WeakEventListenerCollection = new WeakEventListenerCollection();


			GridViewInternalDPs.PreviewKeyDown += GridViewInternalDPsPreviewKeyDown;

			// IsMonitoring may change off the UI thread, so the button update is marshalled
			// through Dispatch.
			PropertyObserverFactory.CreateStatic<InternalDataPointListViewModel>(viewModel,
					() => viewModel.IsMonitoring,
					m => Dispatch.Action(ConfigureMonitoringUI, DispatcherPriority.Normal, true)).
				Register(this);

			// Installed after InitializeComponent because the grid must already exist.
			GridViewInternalDPs.KeyboardCommandProvider = new CustomTelerikDatagridKeyboardCommandProvider(GridViewInternalDPs);

			selectionToken = eventAggregator.GetEvent<DatapointSelectionConfirmed>().
				Subscribe(DatapointSelectionConfirmedHandler);
			GridViewInternalDPs.MouseRightButtonDown += GridViewInternalDPsMouseRightButtonDown;
            // Every subscription and handler made here is undone in ProjectClosed; add matching
            // removal there for any new one.
            this.closeToken = eventAggregator.GetEvent<ClosedProjectEvent>().Subscribe(this.ProjectClosed);
		}

        /// <summary>
        /// Default ctor for XAML designe and tests
        /// </summary>
        public InternalDataPointList()
        {
            this.InitializeComponent();
        }

		public WeakEventListenerCollection WeakEventListenerCollection { get; }

		private void ConfigureMonitoringUI()
		{
			ButtonInsertInternalDp.IsEnabled = !viewModel.IsMonitoring;
		}

		/// <summary>
		/// While monitoring, the button stays disabled whatever the edit flow asks, so
		/// ConfigureMonitoringUI keeps sole control of it.
		/// </summary>
		private void SetInsertButtonEnableFlag(bool enable)
		{
			if (viewModel.IsMonitoring)
			{
				return;
			}
			this.ButtonInsertInternalDp.IsEnabled = enable;
		}

        /// <summary>
        /// Handles the KeyDown event for the GridViewInternalDPs
        /// Prevents default gridview operation while datapoint list is in edit mode.
        /// e.g. Pressing the insert key while in edit mode inserts a new row at the top of the grid.
        /// </summary>
        /// <param name="sender">      The sender.</param>
        /// <param name="e">           The <see cref="KeyEventArgs" /> instance containing the event data.</param>
        private void GridViewInternalDPsPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Keys in an open combo box dropdown are left to the combo box, so Enter there picks
            // an item instead of committing the row.
            var visualSource = e.OriginalSource as RadComboBoxItem;

            if (visualSource != null)
            {
                return;
            }

            // Insert is swallowed so the grid cannot start its own new row; inserting goes through
            // BeginInsert and the capability guard.
            e.Handled = e.Key.Equals(Key.Insert);
            if (e.Key == Key.Return || e.Key == Key.Enter)
            {
                GridViewInternalDPs.CommitEdit();
            }
        }

        /// <summary>
        /// Closes the editedcell when user right clicks on the datapoint list (outside of the row).
        /// Without this the Edited cell would move with the canvas.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GridViewInternalDPsMouseRightButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            GridViewInternalDPs.CancelEdit();
        }

		/// <summary>
		/// The filter is cleared first so that the new row is not hidden by an active filter.
		/// </summary>
		private void OnButtonInsertNewInternalDp(object sender, RoutedEventArgs e)
		{
			eventAggregator.GetEvent<DatapointFilterEvent>().Publish(
				new SelsatiaEventArgs {Any = string.Empty});
			GridViewInternalDPs.BeginInsert();
		}

		/// <summary>
		///     Handles the BeginningNewItemCreation event of the GridViewInternalDPs control.
		///     This gets called after the 'Insert' key is pressed. If the method does not cancel (the method is deemed valid), it
		///     adds a new internal datapoint row to start editing.
		/// </summary>
		/// <param name="sender">      The sender.</param>
		/// <param name="e">           The <see cref="GridViewAddingNewEventArgs" /> instance containing the event data.</param>
		private void HandleBeginInsertAndAddNewDPRowIfValid(object sender, GridViewAddingNewEventArgs e)
		{
			if (!viewModel.CanCreateItems())
			{
				return;
			}
			// When the guard refuses, e.NewObject stays unset and no template row is added.
			using (IDataPointCapabilityGuard guard = viewModel.CreateDataPointCapabilityGuard(1))
			{
				// Guard function will execute passed function on success.
				guard.IfValidDo(
					() =>
					{
						SetFocusOnFirstColumn();
						eventAggregator.GetEvent<DatapointSelectionEvent>().Publish(new SelsatiaEventArgs { Any = null });
						// The template wraps a fresh model; it only reaches the device when
						// RowEditEnded sees a Commit.
						AddInternalDataPointTemplateToGridView(e);
						SetInsertButtonEnableFlag(false);
					});
			}
		}

		private void SetFocusOnFirstColumn()
		{
			// Uses the current item before the new row exists; if the grid has no columns this
			// throws.
			GridViewInternalDPs.CurrentCellInfo = new GridViewCellInfo(GridViewInternalDPs.CurrentItem, GridViewInternalDPs.Columns[0]);
		}

		private void AddInternalDataPointTemplateToGridView(GridViewAddingNewEventArgs e)
		{
			e.NewObject = createTemplate(viewModel.CreateNewModel());
		}

		private void GridViewInternalDPsOnRowEditEnded(object sender, GridViewRowEditEndedEventArgs e)
		{
			InternalDataPointTemplate insertedTemplate = e.NewData as InternalDataPointTemplate;
			if (insertedTemplate?.Model != null && e.EditAction == GridViewEditAction.Commit)
			{
				viewModel.AddDataPoint(insertedTemplate.Model);
			}

			// Templates are removed on both commit and cancel so that no placeholder row stays in
			// the collection.
			viewModel.RemoveTemplates();
			SetInsertButtonEnableFlag(true);
		}

		private void GridViewInternalDPsOnCellEditEnded(object sender, GridViewCellEditEndedEventArgs e)
		{
			// Re-enabled before any early exit so live value updates resume after every edit,
			// including cancelled ones.
			EnableGdsValueUpdates(e.Cell);

			//cancel edit if no change to Gdsvalue:
			if (e.EditAction == GridViewEditAction.Cancel)
			{
				// Runs at Background priority so the row cancel happens after the cell edit has
				// finished ending.
				Dispatch.Action(() =>
				{
					if (RadGridViewCommands.CancelRowEdit.CanExecute(null))
					{
						RadGridViewCommands.CancelRowEdit.Execute(null);
					}
				}, DispatcherPriority.Background, true);
			}

			IInternalDataPointViewModel dataPointViewModel = e.Cell.DataContext as IInternalDataPointViewModel;

			if (dataPointViewModel != null)
			{
				if (e.EditAction == GridViewEditAction.Commit)
				{
					viewModel.SetNewGdsValue(e.Cell.DataColumn.UniqueName, dataPointViewModel);
				}
				// While monitoring, values are not saved and the row edit is rolled back.
				if (!viewModel.IsMonitoring)
				{
					//save values
					dataPointViewModel.SaveCommand.Execute(null);
				}
				else
				{
					// thanks to Telerik problem
					Dispatch.Action(() => RadGridViewCommands.CancelRowEdit.Execute(null), DispatcherPriority.Background, true);
				}
				SetInsertButtonEnableFlag(true);
			}
			// Marked handled so the grid's default cell-end processing does not run after the
			// save.
			e.Handled = true;
		}

		private void GridViewInternalDPsOnBeginningEdit(object sender, GridViewBeginningEditRoutedEventArgs e)
		{
			currentDataPointViewModel = e.Row.DataContext as IInternalDataPointViewModel;

			if (currentDataPointViewModel != null)
			{
				SetInsertButtonEnableFlag(false);
			}

			// Stops monitored values from overwriting the NewValue cell while the user types into
			// it.
			DisableGdsValueUpdates(e.Cell);

			e.Row.BringIntoView();
		}

		private void EnableGdsValueUpdates(GridViewCell cell)
		{
			if (cell?.DataColumn?.UniqueName != null)
			{
				// Matched by suffix on UniqueName; the value column is declared with UniqueName
				// NewValue.
				if (currentDataPointViewModel != null && cell.DataColumn.UniqueName.EndsWith(@"NewValue"))
				{
					currentDataPointViewModel.Model.MonitorValues.EnableGdsValueUpdates();
				}
			}
		}

		private void DisableGdsValueUpdates(GridViewCell cell)
		{
			if (cell?.DataColumn?.UniqueName != null)
			{
				if (currentDataPointViewModel != null && cell.DataColumn.UniqueName.EndsWith(@"NewValue"))
				{
					currentDataPointViewModel.Model.MonitorValues.DisableGdsValueUpdates();
				}
			}
		}

		/// <summary>
		///  Handles the loading event of the InternalDataPointList.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
		private void DataPointList_OnInitialized(object sender, RoutedEventArgs e)
		{
			// Loaded fires each time the control returns to the visual tree, so data is loaded
			// once and later loads only rebind.
			if (!datasAllreadyLoaded)
			{
				datapointHost = this.GetVisualParents<UserControl>().FirstOrDefault(u => u.Name.Equals(@"UserControlDatapointHost"));
				if (datapointHost != null)
				{
					datapointHost.SizeChanged += DatapointHost_SizeChanged;
				}
				viewModel.ShowBusyIndicator = true;
				// Loads data with the busy indicator shown; the completion clears it and sizes the
				// list to the host. 1500 is passed as a millisecond timing value.
				DelayedOperation.Execute(() => viewModel.LoadDataContext(),
					() =>
					{
						viewModel.ShowBusyIndicator = false;
						datasAllreadyLoaded = true;
						DatapointHost_SizeChanged(datapointHost, null);
					}, this.Dispatcher, () => viewModel.DataPointViewModelCollection.IsEmpty(), 1500);
			}
			else
			{
				// Repaint the grid
				this.GridViewInternalDPs.Rebind();
			}
		}

		private void GridViewKnxGaDPs_OnDeleting(object sender, GridViewDeletingEventArgs e)
		{
			// The grid's own delete is cancelled; the view model deletes the selected points and
			// raises DeletionCompleted.
			e.Cancel = true;
			//cancel edit mode to avoid for the telerik issue to renew deleted row in cell mode
			this.GridViewInternalDPs.CancelEdit();
			if (viewModel.CanDeleteItems())
			{
				viewModel.DeleteDataPointsCommandExecuted();
			}
		}

		private void CopyCommandBinding_OnCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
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
		/// Placeholder templates are cleared so an unfinished insert does not show up when the
		/// control is loaded again.
		/// </summary>
		private void InternalDataPointList_OnUnloaded(object sender, RoutedEventArgs e)
		{
			this.viewModel.CleanUpTemplates();
			this.SetInsertButtonEnableFlag(true);
		}

		/// <summary> Adjusts the datapoint list to the datapoint host height.</summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
		private void DatapointHost_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			Dispatch.Action(() =>
			{
				if (sender != null)
				{
					// MaxHeight follows the host so the grid scrolls internally rather than
					// growing past the host.
					MaxHeight = ((UserControl)sender).ActualHeight;
				}
			}, DispatcherPriority.Background, true);
			Dispatch.Action(() => GridViewInternalDPs.Items.Refresh(), DispatcherPriority.Background, true);
		}

		private void GridViewKnxGaDPs_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			if (Keyboard.IsKeyDown(Key.LeftCtrl) ||
				Keyboard.IsKeyDown(Key.RightCtrl) ||
				Keyboard.IsKeyDown(Key.LeftShift) ||
				Keyboard.IsKeyDown(Key.RightShift))
			{
				// Multiple Selection is done so we don't want to start editing:
				return;
			}
			// A second click on an already selected row starts an edit only if no double click
			// follows. The delay is DoubleClickTime plus 100 ms, for example 500 + 100 = 600 ms,
			// after which editReady is cleared.
			if (e.ClickCount == 1)
			{
				// single click selects, has to be clicked again to enable edit
				editReady = true;
				DependencyObject originalSource = e.OriginalSource as DependencyObject;
				if (originalSource != null)
				{
					GridViewRow clickedRow = originalSource.GetVisualParent<GridViewRow>();
					if ((clickedRow != null) && (clickedRow.IsSelected))
					{
						DelayedOperation.Execute(StartEdit,
							() => { editReady = false; }, this.Dispatcher, () => true, (int)System.Windows.Forms.SystemInformation.DoubleClickTime + 100);
					}
				}
			}
			else
			{
				// double click shouldn't launch the edit
				editReady = false;
			}
		}

		private void StartEdit()
		{
			if (editReady)
			{
				// Runs after the delay; a double click within it has set editReady to false, so no
				// edit starts.
				RadGridViewCommands.BeginEdit.Execute(null);
			}
		}

		private void DatapointSelectionConfirmedHandler(SelsatiaEventArgs obj)
		{
			// Another view confirmed a selection, so any pending edit here is committed first.
			this.GridViewInternalDPs.CommitEdit();
		}

		private void BeginInsertIntoDpView(object sender, EventArgs e)
		{
			Selsatia.Sollemex.Universal.Helper.Dispatch.Action(() => GridViewInternalDPs.BeginInsert(), DispatcherPriority.Normal, true);
		}

		private void EnableInsert(object sender, EventArgs e)
		{
			ButtonInsertInternalDp.IsEnabled = true;
		}

		private void CancelEdit(object sender, EventArgs e)
		{
			Selsatia.Sollemex.Universal.Helper.Dispatch.Action(() => GridViewInternalDPs.CancelEdit(), DispatcherPriority.Normal, true);
		}

		private void ProjectClosed(SelsatiaEventArgs obj)
		{
			// Clearing DataContext first detaches the grid bindings before the view model events
			// are removed.
			this.DataContext = null;
			viewModel.BeginInsert -= BeginInsertIntoDpView;
			viewModel.DeletionCompleted -= EnableInsert;
			viewModel.DeleteTemplate -= CancelEdit;
			this.GridViewInternalDPs.PreviewKeyDown -= this.GridViewInternalDPsPreviewKeyDown;
			this.selectionToken.Dispose();
			this.GridViewInternalDPs.MouseRightButtonDown -= this.GridViewInternalDPsMouseRightButtonDown;
			if (this.datapointHost != null)
			{
				this.datapointHost.SizeChanged -= this.DatapointHost_SizeChanged;
			}
			this.closeToken.Dispose();
		}
	}
}
