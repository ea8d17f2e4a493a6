/*
 * Finds the KNX settings model of the currently opened project. It turns the project into a
 * KnxSettings URI, asks the object cache for the models stored under that URI, and returns the
 * first model that implements IDatapointSettingsModel, or null when none does.
 */
namespace Selsatia.Sollemex.Modules.KnxDevices.Models {
    using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Cache;
    using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Interfaces;
    using Selsatia.Sollemex.Universal.Types;
    using Selsatia.Sollemex.Universal.Interfaces;
    using System.Linq;

   public class KnxSettingsModelProvider : IDatapointSettingsModelProvider {
        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly IObjectCacheFacade objectCache;

        public KnxSettingsModelProvider(ICurrentProjectProvider currentProjectProvider, IObjectCacheFacade objectCache) {
            this.objectCache = objectCache;
            this.currentProjectProvider = currentProjectProvider;
        }

        public IDatapointSettingsModel GetModel() {
            // The opened project must implement IDynamicModel, because only that type can resolve
            // the KnxSettings URI below.
            var dynamicModel = this.currentProjectProvider.GetCurrentOpenedProject() as IDynamicModel;
            var settingsUri = dynamicModel.GetUri(QualifiedName.KnxSettings);
            var models = this.objectCache.GetModelCollection(settingsUri);

            // When several cached models qualify, only the first one in collection order is
            // returned.
            var model = models.FirstOrDefault(m => m is IDatapointSettingsModel);
            return model as IDatapointSettingsModel;
        }
   }
}
