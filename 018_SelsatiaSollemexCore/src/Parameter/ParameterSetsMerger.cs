/*
 * Synchronises parameter sets from a device's user data into the local repository in two passes.
 * First, each IParameterSetsHost found in the user data replaces the sets of the local cached host
 * with the same id, and device hosts without a local counterpart are ignored. Second, every
 * parameter-set host below the physical device in the local repository is checked against the user
 * data, and any host whose id is absent there has its sets cleared. Both passes only register
 * changes through repository.Update, and the controller persists them afterwards with SaveChanges.
 */
namespace Selsatia.Sollemex.Core.Parameter
{
    using System;
    using System.Linq;
    using System.Reflection;
    using System.Threading.Tasks;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Contracts.Parameter;
    using Selsatia.Sollemex.Core.Contracts.Projects.Merge;
    using Selsatia.Sollemex.Universal.Extensions;
    using Selsatia.Sollemex.Universal.Logging;
    using log4net;

    public class ParameterSetsMerger : IVisualizationMasterProjectUserDataMerger
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public async Task Execute(IRepository repository, IUserDataRepository userDataRepository, IPhysicalDeviceModel physicalDeviceModel)
        {
            (await userDataRepository.GetEntities<IParameterSetsHost>().ConfigureAwait(false)).ForEach(
                deviceParameterHostModel =>
                {
                    this.UpdateExistingParameterHostModel(repository, deviceParameterHostModel);
                });

            await this.ClearRemovedParameterHostModels(repository, userDataRepository, physicalDeviceModel).ConfigureAwait(false);
        }

        private void UpdateExistingParameterHostModel(IRepository repository, IParameterSetsHost deviceParameterHostModel)
        {
            // A device entity with a null Id throws here because of the null-forgiving
            // dereference.
            var localParameterHostModel = repository.GetCachedModelById<IParameterSetsHost>(deviceParameterHostModel.Id!.Id);

            if (localParameterHostModel != null)
            {
                Log.Info($"Updating parametersets from {localParameterHostModel} to {deviceParameterHostModel.ParameterSets}");

                // Update clears and then adds, so the local host ends up with exactly the device's
                // sets in the device's order.
                localParameterHostModel.ParameterSets.Update(deviceParameterHostModel.ParameterSets.ToArray());
                repository.Update(localParameterHostModel);
            }
        }

        private async Task ClearRemovedParameterHostModels(IRepository repository, IUserDataRepository userDataRepository, IPhysicalDeviceModel physicalDeviceModel)
        {
            // The query is materialised before the loop, so the awaits and repository updates
            // inside the loop do not run against a live enumeration.
            var allParameterHostModels =
                repository.GetChildCollectionsRecursive(physicalDeviceModel.Id).OfType<IParameterSetsHost>().ToArray();
            foreach (var parameterSetsHost in allParameterHostModels)
            {
                // The controller passes the unfiltered user data repository to
                // visualization-master mergers, so this presence check covers all user data, not
                // just entities under this device.
                var hostIsPresent = await userDataRepository.ContainsKey(parameterSetsHost.Id!);
                if (!hostIsPresent)
                {
                    Log.Info($"Removing parametersets from {parameterSetsHost}");

                    // Calling Update with no arguments clears the collection, which leaves the
                    // host in place but with no parameter sets.
                    parameterSetsHost.ParameterSets.Update();
                    repository.Update(parameterSetsHost);
                }
            }
        }
    }
}
