/*
 * Assembly-internal contract that derives a string from a physical device and its in-memory
 * stream.
 */
using System.IO;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
    internal interface ICommissioningUploadGuidProvider
    {
        string GetCommissioningUploadGuid(IPhysicalDeviceModel device, MemoryStream deviceStream);
    }
}
