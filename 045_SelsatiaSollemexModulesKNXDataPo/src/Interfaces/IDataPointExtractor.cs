/*
 * Reads a project file stream and yields the XML elements of devices with data points.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces
{
    public interface IDataPointExtractor
    {
        IEnumerable<XElement> GetDevicesWithDataPoints(Stream knxProjFile);
    }
}
