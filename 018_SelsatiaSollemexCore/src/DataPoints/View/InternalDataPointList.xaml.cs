/*
 * Code-behind for a grid of internal data points that coordinates inserting, editing and loading
 * with the view model. The insert button starts a grid insert, AddingNewDataItem supplies a
 * template wrapping a fresh model, and RowEditEnded removes that template again and, on a
 * committed insert, hands its model to the view model. The insert button is disabled while a row
 * is added or edited and re-enabled when an edit ends or a deletion completes. The
 * doNotEditCellAfterCreate flag links RowEditEnded to PreparingCellForEdit so that the cell edit
 * following a committed insert is cancelled once.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Selsatia.Sollemex.Core.DataPoints.Events;
using Selsatia.Sollemex.Core.DataPoints.Interfaces;
using Selsatia.Sollemex.Core.DataPoints.ViewModels.InternalDataPoints;
using Selsatia.Sollemex.Core.Interfaces;
using Selsatia.Sollemex.Core.UserManagement.Constants;
using Selsatia.Sollemex.CustomControls;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Core.DataPoints.Models;
using Microsoft.Practices.Prism.Events;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Selsatia.Sollemex.Core.Contracts.DataPoints;

namespace Selsatia.Sollemex.Core.DataPoints.View
{
    /// <summary>
    /// Interaktionslogik für InternalDataPointList.
    /// </summary>
    public partial class InternalDataPointList
    {
        /// <summary>
        /// Concrete view model obtained by casting the injected interface; it is also the data
        /// context.
        /// </summary>
        private readonly InternalDataPointListViewModel viewModel;
        /// <summary>
        /// Factory that wraps a model in the template object the grid edits during an insert.
        /// </summary>
        private readonly Func<IInternalDataPointModel, InternalDataPointTemplate> createTemplate;
        private readonly IEventAggregator eventAggregator;
        /// <summary>
        /// Row view model whose model and operation flags were snapshotted at the start of the
        /// latest edit.
        /// </summary>
        private IInternalDataPointViewModel currentDataPointViewModel;
        /// <summary>
        /// Set only after the first delayed load completes, so later initializations rebind instead
        /// of reloading.
        /// </summary>
        private bool datasAllreadyLoaded;
        /// <summary>
        /// Set after a committed insert and cleared by the next PreparingCellForEdit, which cancels
        /// that one cell edit.
        /// </summary>
        private bool doNotEditCellAfterCreate;

        public InternalDataPointList(IInternalDataPointListViewModel internalDataPointListViewModel, Func<IInternalDataPointModel, InternalDataPointTemplate> createTemplate, IEventAggregator eventAggregator)
        {
            viewModel = internalDataPointListViewModel as InternalDataPointListViewModel;
            this.createTemplate = createTemplate;
            this.eventAggregator = eventAggregator;

            // Set before InitializeComponent so bindings in the XAML resolve against the view
            // model from the start.
            this.DataContext = viewModel;

            this.InitializeComponent();

            // A deletion can complete while an insert or edit has the button disabled; this turns
            // it back on.
            viewModel.DeletionCompleted +=
                (sender, args) => ButtonInsertInternalDp.IsEnabled = true;
        }

        /// <summary>
        /// Loads only the XAML; viewModel, createTemplate and eventAggregator stay unset.
        /// </summary>
        public InternalDataPointList()
        {
            InitializeComponent();
        }

        private void InsertNewInternalDp(object sender, System.Windows.RoutedEventArgs e)
        {
            // The guard is asked about room for one more data point; the insert runs only if it
            // reports valid, and the guard is disposed afterwards.
            using (var dataPointCapabilityGuard = this.viewModel.CreateDataPointCapabilityGuard(1))
            {
                dataPointCapabilityGuard.IfValidDo(() =>
                {
                    this.GridViewInternalDPs.BeginInsert();
                    // Publishes a selection whose Any is null, so listeners see no data point
                    // selected while the new row is entered.
                    this.eventAggregator.GetEvent<DatapointSelectionEvent>().Publish(new SelsatiaEventArgs { Any = null });
                });
            }
        }

        private void GridViewInternalDPsOnAddingNewDataItem(object sender, GridViewAddingNewEventArgs e)
        {
            e.NewObject = this.createTemplate.Invoke(this.viewModel.CreateNewModel());
            ButtonInsertInternalDp.IsEnabled = false;
        }

        private void GridViewInternalDPsOnRowEditEnded(object sender, GridViewRowEditEndedEventArgs e)
        {
            var template = e.NewData as InternalDataPointTemplate;

            // The template is only an editing placeholder, so it is removed for both commit and
            // cancel; on a committed insert its model is added instead.
            this.viewModel.DataPointViewModelCollection.Remove(template);

            if (e.EditOperationType == GridViewEditOperationType.Insert && e.EditAction == GridViewEditAction.Commit)
            {
                this.viewModel.AddDataPoint(template.Model);
                doNotEditCellAfterCreate = true;
            }

            ButtonInsertInternalDp.IsEnabled = true;
        }

        private void GridViewInternalDPsOnCellEditEnded(object sender, GridViewCellEditEndedEventArgs e)
        {
            if (e.EditAction == GridViewEditAction.Cancel)
            {
                // Queued at background priority so the row edit is cancelled after the current
                // cell-edit handling finishes.
                Dispatch.Action(() => RadGridViewCommands.CancelRowEdit.Execute(null), DispatcherPriority.Background, true);
            }
            var internalDataPointViewModel = ((FrameworkElement)e.Cell).DataContext as InternalDataPointViewModel;

            if (internalDataPointViewModel != null)
            {
                internalDataPointViewModel.SaveCommand.Execute(null);
                ButtonInsertInternalDp.IsEnabled = true;
            }
            e.Handled = true;
        }

        private void GridViewInternalDPsOnBeginningEdit(object sender, GridViewBeginningEditRoutedEventArgs e)
        {
            this.currentDataPointViewModel = ((FrameworkElement)e.Row).DataContext as InternalDataPointViewModel;
            if (this.currentDataPointViewModel != null)
            {
                // Snapshots of the model and its operation flags, taken before the edit and kept
                // on the row view model.
                currentDataPointViewModel.ModelClone = ((InternalDataPointModel)(object)currentDataPointViewModel.Model).Clone() as InternalDataPointModel;
                currentDataPointViewModel.OperationFlagsClone = (IOperationFlags) currentDataPointViewModel.Model.OperationFlags.Clone();

                ButtonInsertInternalDp.IsEnabled = false;
            }
            e.Row.BringIntoView();
        }

        private void DataPointList_OnInitialized(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!this.datasAllreadyLoaded)
            {
                this.viewModel.ShowBusyIndicator = true;
                // The collection loads through DelayedOperation on this control's dispatcher, with
                // the busy indicator shown until the completion callback runs.
                DelayedOperation.Execute(
                    () => this.viewModel.LoadCollection(),
                    () =>
                    {
                        this.viewModel.ShowBusyIndicator = false;
                        this.datasAllreadyLoaded = true;
                    }, this.Dispatcher, 1000);
            }
            else
            {
                this.GridViewInternalDPs.Rebind();
            }
        }

        private void GridViewInternalDPs_OnPreparingCellForEdit(object sender, GridViewPreparingCellForEditEventArgs e)
        {
            if (this.doNotEditCellAfterCreate)
            {
                RadGridViewCommands.CancelCellEdit.Execute(null);
                doNotEditCellAfterCreate = false;
            }
        }
    }
}
