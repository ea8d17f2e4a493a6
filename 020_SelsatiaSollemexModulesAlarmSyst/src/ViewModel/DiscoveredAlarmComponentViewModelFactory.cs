namespace Selsatia.Sollemex.Modules.AlarmSystem.ViewModel
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;

    using Sollemex.Core.Contracts.Device;
    using Sollemex.Core.Contracts.DevicePackage;
    using Sollemex.Core.Contracts.Discovery;
    using Sollemex.Core.Contracts.Package;
    using Sollemex.Modules.AlarmSystem.Contracts;
    using Sollemex.Modules.AlarmSystem.Interfaces;
    using Sollemex.Universal.Logging;

    /// <summary>
    /// Class DiscoveredAlarmComponentViewModelFactory.
    /// </summary>
    internal class DiscoveredAlarmComponentViewModelFactory : IDiscoveredAlarmComponentViewModelFactory
    {
        #region fields

        /// <summary>
        /// The log
        /// </summary>
        private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(typeof(DiscoveredAlarmComponentViewModelFactory));

        /// <summary>
        /// Der Funktor um ein Discoveryviewmodel anzulegen
        /// </summary>
        private readonly Func<IPackageAlarmComponentModel, IAlarmHardwareId, IDiscoveredAlarmComponentViewModel>
            createByComponent;

        /// <summary>
        /// The create by hardware id
        /// </summary>
        private readonly Func<IAlarmHardwareId, IDiscoveredAlarmComponentViewModel> createByHardwareId;

        /// <summary>
        /// The learned in alarm components service
        /// </summary>
        private readonly ILearnedInAlarmComponentsService learnedInAlarmComponentsService;

        /// <summary>
        /// The project device package collection
        /// </summary>
        private readonly IProjectDevicePackageCollection projectDevicePackageCollection;

        /// <summary>
        /// The create alarm device package query
        /// </summary>
        private readonly Func<IDevicePackageCollectionQueryContained<IPackageDeviceModel>, IAlarmDevicePackageQuery>
            createAlarmDevicePackageQuery;

        #endregion

        #region ctors

        /// <summary>
        /// Initializes a new instance of the <see cref="DiscoveredAlarmComponentViewModelFactory"/> class.
        /// </summary>
        /// <param name="createByComponent">The create by component.</param>
        /// <param name="createByHardwareId">The create by hardware id.</param>
        /// <param name="learnedInAlarmComponentsService">The learned in alarm components service.</param>
        /// <param name="projectDevicePackageCollection">The project device package collection.</param>
        /// <param name="createAlarmDevicePackageQuery">The create alarm device package query.</param>
        public DiscoveredAlarmComponentViewModelFactory(
            Func<IPackageAlarmComponentModel, IAlarmHardwareId, IDiscoveredAlarmComponentViewModel> createByComponent,
            Func<IAlarmHardwareId, IDiscoveredAlarmComponentViewModel> createByHardwareId,
            ILearnedInAlarmComponentsService learnedInAlarmComponentsService,
            IProjectDevicePackageCollection projectDevicePackageCollection,
            Func<IDevicePackageCollectionQueryContained<IPackageDeviceModel>, IAlarmDevicePackageQuery>
                createAlarmDevicePackageQuery)
        {
            this.createByComponent = createByComponent;
            this.createByHardwareId = createByHardwareId;
            this.learnedInAlarmComponentsService = learnedInAlarmComponentsService;
            this.projectDevicePackageCollection = projectDevicePackageCollection;
            this.createAlarmDevicePackageQuery = createAlarmDevicePackageQuery;
        }

        #endregion

        /// <summary>
        /// Gets the ViewModel.
        /// </summary>
        /// <param name="packageDeviceModel">The package device model.</param>
        /// <param name="alarmHardwareId">The alarm hardware id.</param>
        /// <returns>The Viewmodel.</returns>
        public IDiscoveredAlarmComponentViewModel GetViewModel(
            IPackageDeviceModel packageDeviceModel,
            IAlarmHardwareId alarmHardwareId)
        {
            // Only the first sub-device of the package model is searched for the component; an
            // empty SubDevices collection makes First throw rather than fall back to a hardware-id
            // view model.
            var component = packageDeviceModel.SubDevices.First().GetAlarmComponentByTypeCode(alarmHardwareId.TypeCode);

            // A null component from the lookup is not an error here; CreateByComponent then builds
            // the view model from the hardware id alone.
            return this.CreateByComponent(component, alarmHardwareId);
        }

        /// <summary>
        /// Creates view models for the alarm components learned into a device.
        /// </summary>
        /// <param name="alarmDeviceModel">A device that cantains alarm components.</param>
        /// <returns>A view model for every alarm component in the alarmDeviceModel.</returns>
        public async Task<IDiscoveredAlarmComponentViewModel[]> Create(IPhysicalDeviceModel alarmDeviceModel)
        {
            // A null device still reaches the service as a null id, so what comes back for a
            // missing device is decided by GetHardwareIds, not here.
            var hardwareIds =
                await this.learnedInAlarmComponentsService.GetHardwareIds(alarmDeviceModel?.DeviceId)
                    .ConfigureAwait(false);
            // The seed is the empty string, so the logged text starts with ", " before the first
            // id; an empty id list logs nothing after the prefix.
            Log.Debug("the ids: " + hardwareIds.Aggregate(string.Empty, (i, j) => i + ", " + j));

            // The query is built once per call over the project's package collection and reused
            // for every hardware id below.
            var packageQuery = this.createAlarmDevicePackageQuery.Invoke(this.projectDevicePackageCollection);

            // Each id is cast to the concrete AlarmHardwareId, so an id of any other
            // IAlarmHardwareId type throws InvalidCastException and aborts the whole array.
            // ToArray forces evaluation here, before the task completes, and the order of the
            // result follows the order of the ids.
            return hardwareIds.Select(
                    hwId =>
                        this.CreateByComponent(
                            packageQuery.GetAlarmComponent(alarmDeviceModel?.PackageId, hwId),
                            (AlarmHardwareId)hwId))
                .ToArray();
        }

        #region privatemethods

        /// <summary>
        /// Gets the ViewModel By Component.
        /// </summary>
        /// <param name="alarmComponent">The package device model.</param>
        /// <param name="alarmHardwareId">The alarm hardware id.</param>
        /// <returns>The Viewmodel.</returns>
        private IDiscoveredAlarmComponentViewModel CreateByComponent(
            IPackageAlarmComponentModel alarmComponent,
            IAlarmHardwareId alarmHardwareId)
        {
            // A component absent from the project packages still yields a view model, built from
            // the hardware id alone, so every learned-in id gets an entry.
            if (alarmComponent == null)
            {
                return this.createByHardwareId.Invoke(alarmHardwareId);
            }

            return this.createByComponent.Invoke(alarmComponent, alarmHardwareId);
        }

        #endregion
    }
}
