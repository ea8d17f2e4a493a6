using System.Windows.Input;

using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.ViewModels.DataPointHost
{
   /// <summary>
   /// Host of the data points that trigger a timer, edited through the data point parameter editor.
   /// </summary>
   public interface ITriggerDataPointHost: IDataPointParameterEditorHost
   {
      /// <summary>
      /// Gets or sets the selected data points
      /// </summary>
      System.Collections.IList SelectedDataPoints { get;set; }
      /// <summary>
      /// Gets a collection of data point view models which belong to this view model
      /// </summary>
      IObservableCollection<ISceneDataPointViewModel> DataPoints { get; }

      /// <summary>
      /// Gets the command for the deletion of the selected data point
      /// </summary>
      ICommand DeleteDataPointCommand { get; }
   }
}
