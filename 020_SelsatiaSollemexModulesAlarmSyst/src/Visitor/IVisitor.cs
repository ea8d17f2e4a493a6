namespace Selsatia.Sollemex.Modules.AlarmSystem.Visitor
{
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Components;
    using Selsatia.Sollemex.Core.Contracts.Device;

    using Sollemex.Modules.AlarmSystem.Contracts;

    /// <summary>
    /// Visitor over the alarm system device tree: physical devices, their sub-devices, alarm
    /// components and channels.
    /// </summary>
    public interface IVisitor
    {
        /// <summary>
        /// Entry point for a physical device; the other overloads cover sub-devices, alarm
        /// components and channels.
        /// </summary>
        void Visit(IPhysicalDeviceModel device);

        /// <summary>
        /// Visits an <see cref="IAlarmSystemSubDeviceModel"/> model.
        /// </summary>
        /// <param name="subDevice">The <see cref="IAlarmSystemSubDeviceModel"/> model to visit.</param>
        void Visit(IAlarmSystemSubDeviceModel subDevice);

        /// <summary>
        /// Visits an <see cref="IAlarmSystemSubDeviceModel"/> model and evaluates its alarm component.
        /// </summary>
        /// <param name="subDevice">The <see cref="IAlarmSystemSubDeviceModel"/> model to visit.</param>
        /// <param name="alarmComponent">The <see cref="IAlarmComponentModel"/> to evaluate.</param>
        void Visit(IAlarmSystemSubDeviceModel subDevice, IAlarmComponentModel alarmComponent);

        /// <summary>
        /// Visits a single channel model.
        /// </summary>
        void Visit(IChannelModel channel);
    }
}
