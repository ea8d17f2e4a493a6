/*
 * Declares a data point selection context that raises both property and collection change
 * notifications. A caller configures it through SetContext with a change callback, a selection
 * mode and any data points already associated, then adds, removes or replaces entries. A command
 * confirms the selection, and helpers report the count, whether any entries exist, and the last
 * entry or its name.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Input;

namespace Selsatia.Sollemex.Core.Contracts.DataPoints
{
   public interface IDataPointContext : INotifyPropertyChanged, INotifyCollectionChanged
   {
      IContext CurrentContext { get; }

      ICommand ConfirmSelectedDataPointsCommand { get; }
      
      DataPointSelectionType SelectionType { get; }

      bool IsSingleSelection { get; }

      int DatapointsCount { get; }

      void SetContext(Action<IEnumerable<IDataPointModel>> dataPointsChangedAction, DataPointSelectionType datapointSelectionType, params IDataPointModel[] currentAssociatedDataPoints);

      void RemoveDataPoints(IEnumerable<IDataPointModel> oldItems);

      void AddDataPoints(IEnumerable<IDataPointModel> newItems);

      void RemoveAll();

      void SetDataPointForSingleSelectionMode(IDataPointModel newModel);

      string GetLastDatapointName();

      IDataPointModel GetLastDatapoint();

      IEnumerable<T> GetDatapoints<T>();

      bool AnyDatapoints();
   }
}
