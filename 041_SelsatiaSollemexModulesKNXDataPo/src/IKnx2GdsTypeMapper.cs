/*
 * Looks up KNX data point type info by id, by KNX DPT, by KNX string or by size, supplies
 * defaults, and lists every mapped type.
 */
using System.Collections.Generic;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.Contracts
{
    public interface IKnx2GdsTypeMapper
    {
        IKnxDataPointTypeInfo GetDatapointTypeById(string knxDataPointTypeId);

        IKnxDataPointTypeInfo GetDefaultDatapointTypeBySize(int datasize);

        ICollection<IKnxDataPointTypeInfo> GetAllKnxDatapointsFromMap();

        IKnxDataPointTypeInfo GetDatapointTypeByKnxDpt(string knxdpt);

        /// <summary>
        /// Unlike the other lookups, this returns a reference id string rather than a type info
        /// object.
        /// </summary>
        string GetDefaultDatapointTypeRefIdByObjectSize(string objectSize);

        IKnxDataPointTypeInfo GetDefaultDatapointType();
        IKnxDataPointTypeInfo GetDatapointTypeByKnxString(string newDataTypeKnxString);
    }
}
