/*
 * Deletes stored commissioning snapshots for devices, acting as an additional step when devices
 * are deleted or unpaired. Every overload ends in snapshotPersistenceService.DeleteSnapshot keyed
 * by the device's DeviceId. The repository argument is used only to look up a subdevice's parent;
 * the deletion itself runs in the service's own repository.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Device;
using JetBrains.Annotations;

namespace Selsatia.Sollemex.Core.Commissioning;

[UsedImplicitly]
public class RemoveSnapshotOperation : IRemoveSnapshotOperation, IAdditionalDeleteDevicesOperation, IAdditionalUnpairDeviceOperation
{
    private readonly ISnapshotPersistenceService snapshotPersistenceService;

    public RemoveSnapshotOperation(ISnapshotPersistenceService snapshotPersistenceService)
    {
        this.snapshotPersistenceService = snapshotPersistenceService;
    }

    /// <summary>
    /// The repository is not used here, and no project is passed, so the current project applies.
    /// </summary>
    public void Execute(IRepository repository, params IPhysicalDeviceModel[] devices)
    {
        foreach (var device in devices)
        {
            Execute(device);
        }
    }

    public void Execute(IRepository repository, ISubDeviceModel subDeviceModel)
    {
        // A subdevice has no snapshot of its own; the snapshot of its parent physical device is
        // deleted.
        Execute(repository.GetParent<IPhysicalDeviceModel>(subDeviceModel));
    }

    /// <summary>
    /// projectModelId allows deleting snapshots in a project other than the current one; null falls
    /// back to the current project.
    /// </summary>
    public void Execute(IEnumerable<IPhysicalDeviceModel> devices, IIdObject projectModelId = null)
    {
        foreach (var device in devices)
        {
            Execute(device, projectModelId);
        }
    }

    private void Execute(IPhysicalDeviceModel device, IIdObject projectModelId = null)
    {
        snapshotPersistenceService.DeleteSnapshot(device.DeviceId, projectModelId);
    }
}
