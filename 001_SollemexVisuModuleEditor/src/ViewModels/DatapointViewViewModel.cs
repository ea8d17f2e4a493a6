/*
 * Binds one DatapointView to the datapoint associated with it through IDatapointService and
 * exposes the result for display and validation. The constructor reads the current association. A
 * weak subscription to the view's "AttachedDatapointChanged" notification re-reads it whenever it
 * changes. The toggle command opens a picker, which is resolved lazily from the Autofac lifetime
 * scope. Choosing a row in the picker associates that datapoint and then toggles the editor again.
 * Validation through IDataErrorInfo treats the "---" display name as meaning no datapoint is
 * associated.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Autofac;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Ui.Interfaces.DataPoints;
using Selsatia.Sollemex.Universal.Mvvm;
using Sollemex.VisuModule.Editor.Models;
using Sollemex.VisuModule.Editor.Operations;
using Sollemex.VisuModule.Editor.Properties;
using RelayCommand = Selsatia.Sollemex.Universal.RelayCommand;

namespace Sollemex.VisuModule.Editor.ViewModels
{
    public class DatapointViewViewModel : ViewModelBase, IDataErrorInfo
    {
        private readonly DatapointView model;

        private readonly System.Windows.Input.ICommand toggleAssociateDatapointEditorCommand;
        private readonly System.Windows.Input.ICommand datapointSelectedCommand;
        private readonly IDatapointService datapointService;
        private readonly string channelViewName;
        private readonly IEnumerable<IDataPointListViewModel> dataPointLists;
        private DataPointSmallVievModel dataPointSmallViewModel;
        private bool isDatapointParameterEditorOpen;
        private ILifetimeScope lifetimeScope;

        /// <summary>
        /// Sentinel display name for the unassociated state; IsAssociated compares against it, so
        /// the display name doubles as the association flag.
        /// </summary>
        private const string EmptyDataPoint = "---";
        private string associatedDatapointDisplayName = EmptyDataPoint;
        private IDataPointInfo dataPointModel;

        public DatapointViewViewModel(DatapointView model, ILifetimeScope lifetimeScope, IDatapointService datapointService, string channelViewName, IEnumerable<IDataPointListViewModel> dataPointLists)
        {
            this.model = model;
            this.lifetimeScope = lifetimeScope;
            this.datapointService = datapointService;
            this.channelViewName = channelViewName;
            this.dataPointLists = dataPointLists;
            // Flips the editor's open state on each execution and can always execute.
            toggleAssociateDatapointEditorCommand = new RelayCommand(args => IsDatapointParameterEditorOpen = !IsDatapointParameterEditorOpen, args => true);
            datapointSelectedCommand = new RelayCommand(OnDatapointSelected, args => true);
            // When the service returns null, the display name keeps its "---" initial value.
            DataPointModel = datapointService.GetAssociatedDatapoint(model);
            if (dataPointModel != null)
            {
                associatedDatapointDisplayName = dataPointModel.EntityName;
            }
            // The weak event manager keeps the view from holding this view model alive, and the
            // handler runs only for the named property.
            PropertyChangedEventManager.AddHandler(model, (sender, args) => OnAssocationChanged(), "AttachedDatapointChanged");
        }

        public DatapointView Model
        {
            get { return model; }
        }

        public IDataPointInfo DataPointModel
        {
            get { return dataPointModel; }
            set
            {
                dataPointModel = value;
                RaisePropertyChanged("DataPointModel");
            }
        }

        public string Name
        {
            get { return model.DataPointName; }
        }

        public string AssociatedDatapointDisplayName
        {
            get { return associatedDatapointDisplayName; }
            set
            {
                associatedDatapointDisplayName = value;
                RaisePropertyChanged("AssociatedDatapointDisplayName");
            }
        }

        public System.Windows.Input.ICommand ToggleAssociateDatapointEditorCommand
        {
            get { return toggleAssociateDatapointEditorCommand; }
        }

        public bool IsDatapointParameterEditorOpen
        {
            get { return isDatapointParameterEditorOpen; }
            set
            {
                isDatapointParameterEditorOpen = value;
                RaisePropertyChanged(() => IsDatapointParameterEditorOpen);
            }
        }

        public System.Windows.Input.ICommand DatapointSelectedCommand
        {
            get { return datapointSelectedCommand; }
        }

        public ILifetimeScope LifetimeScope
        {
            get { return lifetimeScope; }
            set
            {
                if (Equals(value, lifetimeScope))
                {
                    return;
                }

                lifetimeScope = value;
                RaisePropertyChanged(() => LifetimeScope);
            }
        }

        /// <summary>
        /// The picker is created on first read, so no scope resolution happens until a view binds
        /// to it.
        /// </summary>
        public DataPointSmallVievModel DataPointListViewModel
        {
            get
            {
                if (dataPointSmallViewModel == null)
                {
                    InitDataPointSmallViewModel();
                }
                
                return dataPointSmallViewModel;
            }
        }

        public string Error { get; private set; }

        /// <summary>
        /// The indexer validates only AssociatedDatapointDisplayName, matched case-insensitively,
        /// and updates Error as a side effect. Any other column returns null and leaves Error as it
        /// was.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                if (string.IsNullOrEmpty(columnName))
                {
                    return null;
                }

                if (columnName.ToUpperInvariant() == "ASSOCIATEDDATAPOINTDISPLAYNAME")
                {
                    // This reports an error only when the view is Mandatory and the display name
                    // is still "---".
                    Error = !IsAssociated() && model.Mandatory ? Resources.ValidationNoTriggerDataPoint : null;
                    return Error;
                }

                return null;
            }
        }

        /// <summary>
        /// After deleting the association, the datapoint is read back from the service. The display
        /// name is reset only if nothing is associated anymore; otherwise it keeps its previous
        /// text.
        /// </summary>
        public void DeleteAssociation(object parameter)
        {
            datapointService.DeleteAssociation(model, channelViewName);
            DataPointModel = datapointService.GetAssociatedDatapoint(model);
            if (dataPointModel == null)
            {
                AssociatedDatapointDisplayName = EmptyDataPoint;
            }
        }

        public bool CanDeleteAssociation()
        {
            return true;
        }

        /// <summary>
        /// Passed to the picker as a filter, so it lists only datapoints the view can accept.
        /// </summary>
        private bool CanShowDataPoint(IDataPointViewModel dataPointViewModel)
        {
            return Model.CanAssociate(dataPointViewModel.Model);
        }

        private bool IsAssociated()
        {
            return AssociatedDatapointDisplayName != EmptyDataPoint;
        }

        private void OnDatapointSelected(object args)
        {
            // The selection arrives either as a typed sequence of rows or as an
            // ObservableCollection<object>. In the second case, only its SmallDataPointListRow
            // items are kept.
            var itemList = args as IEnumerable<DataPointSmallVievModel.SmallDataPointListRow> ?? ((ObservableCollection<object>) args).OfType<DataPointSmallVievModel.SmallDataPointListRow>().ToList();
            var itemToAssociate = itemList.FirstOrDefault();
            // Only the first selected row counts, and CanAssociate is checked again before the
            // service is called.
            if (itemToAssociate != null && model.CanAssociate(itemToAssociate.DataPointViewModel.Model))
            {
                datapointService.Associate(model, itemToAssociate.DataPointViewModel.Model, channelViewName);
                DataPointModel = itemToAssociate.DataPointViewModel.Model;
                AssociatedDatapointDisplayName = itemToAssociate.DataPointViewModel.Model.EntityName;
            }

            // This runs whether or not an association was made. Since it toggles, an open editor
            // closes after a selection.
            ToggleAssociateDatapointEditorCommand.Execute(null);
        }

        private void InitDataPointSmallViewModel()
        {
            // The field is assigned first, so the following reads through DataPointListViewModel
            // find it non-null and do not recurse into this method.
            dataPointSmallViewModel = lifetimeScope.Resolve<DataPointSmallVievModel>();
            dataPointSmallViewModel.DataPointLoaders = dataPointLists;
            dataPointSmallViewModel.CanShowDataPoint = CanShowDataPoint;
            // Preselects the currently associated datapoint, which may be null, in the picker.
            DataPointListViewModel.SelectedDataPointModel = DataPointModel;
            DataPointListViewModel.DataPointViewViewModel = this;
            // Enables eventing, reading and writing on the picker.
            DataPointListViewModel.AcceptsEventing = true;
            DataPointListViewModel.AcceptsReading = true;
            DataPointListViewModel.AcceptsWriting = true;
        }

        /// <summary>
        /// The service is the source of truth here: the model and display name are rebuilt from it,
        /// falling back to "---" when nothing is associated.
        /// </summary>
        private void OnAssocationChanged()
        {
            DataPointModel = datapointService.GetAssociatedDatapoint(Model);
            if (dataPointModel == null)
            {
                AssociatedDatapointDisplayName = EmptyDataPoint;
            }
            else
            {
                AssociatedDatapointDisplayName = dataPointModel.EntityName;
            }
        }
    }
}
