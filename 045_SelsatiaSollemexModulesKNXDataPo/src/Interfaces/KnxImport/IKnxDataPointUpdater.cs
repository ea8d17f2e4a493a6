/*
 * Updates from one group address information model under the given import options, returning an
 * update result.
 */
using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;
using Selsatia.Sollemex.Modules.KNXDataPoint.KnxImport;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces.KnxImport
{
    public interface IKnxDataPointUpdater
    {
        KnxDataPointAspectUpdateResult Update(IGroupAddressInformationModel groupAddressModel, IImportOptionsGa importOptions);
    }
}
