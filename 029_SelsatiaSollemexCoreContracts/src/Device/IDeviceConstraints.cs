/*
 * Groups the per-area device constraint contracts (alarm, device stack, logic, timer, scenes,
 * sequences and visualization) behind one read-only object.
 */
namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public interface IDeviceConstraints
    {
        IDeviceConstraintAlarm Alarm { get; }

        IDeviceConstraintDeviceStack DeviceStack { get; }
        
        IDeviceConstraintLogic Logic { get; }
        
        IDeviceConstraintTimer Timer { get; }
        
        IDeviceConstraintScenes Scenes { get; }

        IDeviceConstraintSequences Sequences { get; }

        IDeviceConstraintVisualization Visualization { get; }
    }
}
