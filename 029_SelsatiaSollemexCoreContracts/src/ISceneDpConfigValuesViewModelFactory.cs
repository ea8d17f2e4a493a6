/*
 * Builds the typed editor view models for a scene data point configuration, one each for the entry
 * value, entry delay, exit value and exit delay. All four take the configuration plus the save and
 * reset commands to attach to the editor. Only the two value builders also take the data point
 * type URN and an optional data point info, which the delay builders do without.
 */
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Functions;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Contracts
{
    public interface ISceneDpConfigValuesViewModelFactory
    {
        /// <exception cref="InvalidProgramException">No known type</exception>
        /// <exception cref="ArgumentOutOfRangeException">No valid values</exception>
        ITypedRepresentationViewModel CreateValue(ISceneDataPointConfiguration sceneConfiguration, string dataPointTypeUrn, ICommand saveCommand, ICommand resetCommand, IDataPointInfo dataPointModel = null);
        /// <exception cref="InvalidProgramException">No known type</exception>
        ITypedRepresentationViewModel CreateDelay(ISceneDataPointConfiguration sceneConfiguration, ICommand saveCommand, ICommand resetCommand);

        /// <exception cref="InvalidProgramException">No known type</exception>
        /// <exception cref="System.ArgumentOutOfRangeException">No valid values</exception>
        ITypedRepresentationViewModel CreateExitValue(ISceneDataPointConfiguration sceneConfiguration, string dataPointTypeUrn, ICommand saveCommand, ICommand resetCommand, IDataPointInfo dataPointModel = null);
        /// <exception cref="InvalidProgramException">No known type</exception>
        ITypedRepresentationViewModel CreateExitDelay(ISceneDataPointConfiguration sceneConfiguration, ICommand saveCommand, ICommand resetCommand);
    }
}
