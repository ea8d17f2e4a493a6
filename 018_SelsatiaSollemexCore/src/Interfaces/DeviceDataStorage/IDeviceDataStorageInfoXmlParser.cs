/*
 * Parse reads an info XML stream. The parsed project file name, the store time, the XDocument and
 * a store-time suffix are then exposed, and SerializeToMemoryStream writes the document out again.
 */
using System.IO;
using System.Xml.Linq;
namespace Selsatia.Sollemex.Core.Interfaces.DeviceDataStorage
{
    public interface IDeviceDataStorageInfoXmlParser
    {
        string ParsedProject1FileName { get; }

        string ParsedStoreTime { get; }

        XDocument InfoXmlDocument { get; }

        string StoreTimeSuffix { get; }

        MemoryStream SerializeToMemoryStream();

        void Parse(Stream infoXmlStream);
    }
}
