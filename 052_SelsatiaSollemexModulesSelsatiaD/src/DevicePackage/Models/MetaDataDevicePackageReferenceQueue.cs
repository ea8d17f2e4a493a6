/*
 * A concurrent, observable queue of file accesses with no members of its own;
 * MetaDataPackageCollection drains it into packages.
 */
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Interfaces.Helper;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.DevicePackage.Models
{
    public class MetaDataDevicePackageReferenceQueue : SelsatiaConcurrentObservableQueue<IFileAccess>,
        IMetaDataDevicePackageReferenceQueue
    {
    }
}
