/*
 * Entity parser that also serializes sub-device constraints, version information and application
 * types into a given XML element.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public interface ISubDeviceModelParser : IEntityParser
    {
        void SerializeConstraints(XElement node, IDeviceConstraints deviceConstraints);
        void SerializeVersionInformations(XElement node, IDeviceVersionInformations deviceVersionInformations);
        void SerializeApplicationTypes(XElement node, IEnumerable<ApplicationType> applicationTypes);
    }
}
