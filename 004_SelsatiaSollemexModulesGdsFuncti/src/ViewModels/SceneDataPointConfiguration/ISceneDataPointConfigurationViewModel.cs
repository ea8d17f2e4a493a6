/*
 * Contract for editing one scene data point configuration: value, delay, exit value and exit delay
 * are each settable typed representation view models, offered alongside a reset command and the
 * data point's name and localization.
 */
using System.Windows.Input;

using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Functions;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.ViewModels.SceneDataPointConfiguration
{
   public interface ISceneDataPointConfigurationViewModel 
   {
      ISceneDataPointConfiguration Model { get; }
      ITypedRepresentationViewModel Value { get; set; }
      ITypedRepresentationViewModel Delay { get; set; }
      ITypedRepresentationViewModel ExitValue { get; set; }
      ITypedRepresentationViewModel ExitDelay { get; set; }
      ICommand ResetCommand { get; }
      string DataPointName { get; }
      IDataPointLocalizationViewModel DataPointLocalization { get; }
   }
}
