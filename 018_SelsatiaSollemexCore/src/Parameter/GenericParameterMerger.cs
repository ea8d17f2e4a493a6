/*
 * Copies parameter values read from a device's user data onto the matching host models cached in
 * the local repository. Execute loads every IGenericParameterHostModel entity from the user data
 * repository and, for each one, looks up the local cached model with the same id. Device hosts
 * with no local counterpart are skipped. Matching local hosts have their values updated and are
 * passed to repository.Update, while saving is left to the caller, which calls SaveChanges after
 * all mergers have run.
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

    public class GenericParameterMerger : IVisualizationMasterProjectUserDataMerger
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public async Task Execute(IRepository repository, IUserDataRepository userDataRepository, IPhysicalDeviceModel physicalDeviceModel)
        {
            (await userDataRepository.GetEntities<IGenericParameterHostModel>().ConfigureAwait(false)).ForEach(
                deviceParameterHostModel =>
                {
                    this.UpdateExistingParameterHostModel(repository, deviceParameterHostModel);
                });
        }

        private void UpdateExistingParameterHostModel(IRepository repository, IGenericParameterHostModel deviceParameterHostModel)
        {
            // The id is dereferenced with the null-forgiving operator, so a device entity without
            // an Id throws a NullReferenceException here and ends the whole Execute call.
            var localParameterHostModel = repository.GetCachedModelById<IGenericParameterHostModel>(deviceParameterHostModel.Id!.Id);

            if (localParameterHostModel != null)
            {
                Log.Info($"Updating parameters from {localParameterHostModel} to {deviceParameterHostModel?.Parameters}");

                // The local Parameters collection is updated in place rather than replaced, with
                // the device's parameters passed as an array snapshot.
                localParameterHostModel.Parameters.UpdateValues(deviceParameterHostModel!.Parameters.ToArray());
                // This only registers the change with the repository, and nothing is persisted
                // until the caller saves.
                repository.Update(localParameterHostModel);
            }
        }
    }
}
