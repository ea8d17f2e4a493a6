/*
 * Reads one communication object instance reference: its ref id, linked group address ref ids,
 * data point type, and communication, read and write flags, each with a presence check.
 */
using System.Collections.Generic;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces.KnxImport
{
    public interface IComObjectInstanceRefReader
    {
        bool HasConnectors();

        string GetRefId();

        IEnumerable<string> GetGroupAddressRefIdCollection();

        string GetDatapointType();

        bool HasCommunicationFlag();

        bool GetCommunicationFlag();

        bool GetReadFlag();

        bool HasReadFlag();

        bool GetWriteFlag();

        bool HasWriteFlag();
    }
}
