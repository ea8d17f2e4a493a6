/*
 * Picks which kind of discovered alarm component view model to create for a hardware id. It
 * searches the alarm components of the package's first sub-device by the hardware id's type code.
 * It falls back to the model-less view model when that search finds nothing.
 */
namespace Selsatia.Sollemex.Core.Discovery
{
    using System.Linq;
    using Contracts;
    using Contracts.Device.Components;
    using Contracts.Discovery;
    using Contracts.Package;
    using Interactivity;
    using Modules.AlarmSystem.Contracts;

    public class DiscoveredAlarmComponentViewModelFactory : IDiscoveredAlarmComponentViewModelFactory
    {
        private readonly IVisualizationIconResolver visualizationIconResolver;
        private IEntityLocalizerFactory entityLocalizerFactory;

        public DiscoveredAlarmComponentViewModelFactory(IVisualizationIconResolver visualizationIconResolver, IEntityLocalizerFactory entityLocalizerFactory)
        {
            this.visualizationIconResolver = visualizationIconResolver;
            this.entityLocalizerFactory = entityLocalizerFactory;
        }

        public IDiscoveredAlarmComponentViewModel GetViewModel(IPackageDeviceModel packageDeviceModel, IAlarmHardwareId alarmHardwareId)
        {
            // Only the first sub-device is searched, and LINQ First throws
            // InvalidOperationException when SubDevices is empty.
            var packageAlarmComponentModel = packageDeviceModel.SubDevices.First().GetAlarmComponentByTypeCode(alarmHardwareId.TypeCode);

            // A null lookup result means the package has no component for this type code, so the
            // model-less constructor is used and no localizer is involved.
            return packageAlarmComponentModel == null ? new DiscoveredAlarmComponentViewModel(alarmHardwareId, this.visualizationIconResolver) : new DiscoveredAlarmComponentViewModel(packageAlarmComponentModel, alarmHardwareId, this.visualizationIconResolver, entityLocalizerFactory);
        }
    }
}
