using System.Windows.Input;

using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.ViewModels.DataPointHost
{
   /// <summary>
   /// Represents the view model of a functional item which hosts a list of data points
   /// </summary>
   /// <typeparam name="TModel">The type of the model this view model encapsulates</typeparam>
   public interface IFunctionalItemDataPointHost<TModel>
   {
      /// <summary>
      /// Gets a collection of data point view models which belong to this view model
      /// </summary>
      IObservableCollection<ISceneDataPointViewModel> DataPoints { get; }

      /// <summary>
      /// Gets the data point title.
      /// </summary>
      /// <value>
      /// The data point title.
      /// </value>
      string DataPointTitle { get; }

      /// <summary>
      /// Gets the command being triggered if a data point has been selected from the list of data points
      /// </summary>
      ICommand DataPointSelectedCommand { get; }

      /// <summary>
      /// Gets a value indicating whether to display the value column for the data points
      /// </summary>
      bool DisplayValueColumn { get; }

      /// <summary>
      /// Gets the command for the deletion of the selected data point
      /// </summary>
      ICommand DeleteDataPointCommand { get; }

      /// <summary>
      /// Gets or sets the selected data points
      /// </summary>
      System.Collections.IList SelectedDataPoints { get; set; }

      /// <summary>
      /// Gets the show data point view command.
      /// </summary>
      /// <value>
      /// The show data point view command.
      /// </value>
      ICommand ShowDataPointViewCommand { get; }
   }
}
