namespace Selsatia.Sollemex.Core.Components
{
    using System.Linq;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Components;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Contracts.Package;
    using Selsatia.Sollemex.Core.Contracts.Validation;
    using Selsatia.Sollemex.Universal.Collections;
    using Selsatia.Sollemex.Universal.Types;

    /// <summary>
    /// Creating the discovered component models
    /// </summary>
    public class DiscoveredAlarmComponentModelsFactory : IDiscoveredAlarmComponentModelsFactory {

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DiscoveredAlarmComponentModelsFactory"/> class.
        /// </summary>
        /// <param name="repositoryFactory">The repository factory.</param>
        /// <param name="alarmComponentService">The alarm component service.</param>
        public DiscoveredAlarmComponentModelsFactory(
            IRepositoryFactory repositoryFactory,
            IAlarmComponentService alarmComponentService)
        {
            this.repositoryFactory = repositoryFactory;
            this.alarmComponentService = alarmComponentService;
         }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Gets the alarm component models.
        /// </summary>
        /// <param name="physicalDeviceModel">The physical device model.</param>
        /// <returns>The alarm component models.</returns>
        public IObservableCollection<IAlarmComponentModel> GetAlarmComponentModels(IPhysicalDeviceModel physicalDeviceModel) {
            // The repository is disposed before the empty fallback is returned; the service call
            // runs while it is still open.
            using (var repository = this.repositoryFactory.CreateRepository()) {
                var subDevices =
                    repository.GetChildCollection<ISubDeviceModel>(physicalDeviceModel,
                        QualifiedName.SubDevices);
                // Only the first alarm sub-device is used, and any further ones are ignored.
                if (subDevices.Any()) {
                    return this.alarmComponentService.GetComponents(subDevices.First());
                }
            }
            // A device without an alarm sub-device gets a new empty collection rather than null.
            return new SelsatiaObservableCollection<IAlarmComponentModel>();
        }

        #endregion Public Methods

        #region Fields

        /// <summary>
        /// The repository factory.
        /// </summary>
        private readonly IRepositoryFactory repositoryFactory;
        private readonly IAlarmComponentService alarmComponentService;

        #endregion Fields
    }
}
