/*
 * Lookup contract for KNX data point type info: by id, by KNX DPT string, by data size in bits, by
 * object size, a default, or every mapped entry.
 */
using System.Collections.Generic;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces
{
    public interface IKnx2GdsTypeMapper
    {
        IKnxDataPointTypeInfo GetDatapointTypeById(string knxDataPointTypeId);

        IKnxDataPointTypeInfo GetDefaultDatapointTypeBySize(int datasize);

        ICollection<IKnxDataPointTypeInfo> GetAllKnxDatapointsFromMap();

        IKnxDataPointTypeInfo GetDatapointTypeByKnxDpt(string knxdpt);

        string GetDefaultDatapointTypeRefIdByObjectSize(string objectSize);

        IKnxDataPointTypeInfo GetDefaultDatapointType();
    }
}
