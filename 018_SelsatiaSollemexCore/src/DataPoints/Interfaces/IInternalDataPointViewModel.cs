/*
 * Joins the public data point view model contract with change notification, validation errors,
 * drag and drop and disposal, and adds an editable type and name, localized type views and a save
 * command.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.DataPoints.ViewModels;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;

namespace Selsatia.Sollemex.Core.DataPoints.Interfaces
{
    public interface IInternalDataPointViewModel : IDataPointViewModel, IViewModel,
        INotifyPropertyChanged, IDragSource, IDragDropInfo, INotifyDataErrorInfo, IDisposable
    {
        IEnumerable<string> DataPointTypes { get; }
        ICommand SaveCommand { get; }
        string DataPointTypeUrn { get; set; }
        string LocalizedValueSubType { get; }
        string LocalizedValueType { get; }
        string DataPointName { get; set; }
        DataPointTypeViewModel DataPointTypeViewmodel { get; set; }
        string SelectedLocalizedDatapointtypeString { get; set; } 
        /// <summary>
        /// Exposes the localized type strings as a collection view, so bound UI can sort, filter
        /// and track the current item.
        /// </summary>
        System.ComponentModel.ICollectionView LocalizedDataPointTypes { get; }

        IDataPointModel ModelClone { get; set; }
        IOperationFlags OperationFlagsClone { get; set; }
    }
}
