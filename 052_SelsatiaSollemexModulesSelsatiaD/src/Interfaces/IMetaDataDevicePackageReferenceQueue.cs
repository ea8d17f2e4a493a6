namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces
{
    using Selsatia.Sollemex.Universal.Collections;
    using Selsatia.Sollemex.Universal.Interfaces.Helper;

    /// <summary>
    /// Queue of the meta data archives found inside device packages; the meta data package collection drains it.
    /// </summary>
    public interface IMetaDataDevicePackageReferenceQueue : IConcurrentObservableQueue<IFileAccess>
    {
    }
}
