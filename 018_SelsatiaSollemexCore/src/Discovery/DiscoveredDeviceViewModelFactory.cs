using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Core.Discovery
{
    /// <summary>
    /// Creator of viewmodels for discovered device models.
    /// </summary>
    public class DiscoveredDeviceViewModelFactory : IDiscoveredDeviceViewModelFactory
    {
        private readonly System.Func<IDiscoveredDeviceModel, IDiscoveredDeviceViewModel> createNormalViewModel;
        private readonly System.Func<IDiscoveredDeviceModel, IDiscoveredAlarmDeviceViewModel> createAlarmViewModel;
        private readonly IFoundDevicePackageCollection foundDevicePackagesCollection;
        private readonly ITagFactory tagFactory;

        public DiscoveredDeviceViewModelFactory(System.Func<IDiscoveredDeviceModel, IDiscoveredDeviceViewModel> createNormalViewModel,
            System.Func<IDiscoveredDeviceModel, IDiscoveredAlarmDeviceViewModel> createAlarmViewModel,
            IFoundDevicePackageCollection foundDevicePackagesCollection, ITagFactory tagFactory)
        {
            this.createNormalViewModel = createNormalViewModel;
            this.createAlarmViewModel = createAlarmViewModel;
            this.foundDevicePackagesCollection = foundDevicePackagesCollection;
            this.tagFactory = tagFactory;
        }

        /// <summary>
        /// Create a new discovered device viewmodel.
        /// </summary>
        /// <param name="model">The device model used to create related viewmodels.</param>
        /// <returns>A normal device viewmodel or alarm device viewmodel related to the given model.</returns>
        public async Task<IDiscoveredDeviceViewModel> CreateViewModel(IDiscoveredDeviceModel model)
        {
            // The package lookup may return null when no package is found for the model; the
            // null-conditional operators below handle that case.
            var packageDeviceModel = await foundDevicePackagesCollection.GetDevicePackage(model);
            // Check whether the model is a alarm device or not.
            IDiscoveredDeviceViewModel vm = packageDeviceModel?.SystemType == Contracts.SystemTypeEnum.Alarm ? createAlarmViewModel(model) : createNormalViewModel(model);
            // Tags are set after creation and come from the package Id, which is null when no
            // package was found; the tag factory receives that null as it is.
            vm.Tags = this.tagFactory.GetSystemTagsFromDevicePackage(packageDeviceModel?.PackageId).Concat(this.tagFactory.GetApplicationTagsFromDevicePackage(packageDeviceModel?.PackageId));
            return vm;
        }
    }
}
