/*
 * Disposable contract that yields the device definition files as a sequence of XML documents.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.DeviceDescription
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Linq;

    public interface IDeviceDescriptions : IDisposable
    {
        IEnumerable<XDocument> GetDeviceDefinitionFile();
    }
}
