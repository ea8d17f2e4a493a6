/*
 * Serializes components to JSON. CanSerialize reports whether this serializer supports a given Gds
 * components-state version.
 */
using Selsatia.Sollemex.Core.Contracts.Device;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    public interface IConfiguringComponentsJsonSerializer
    {
        bool CanSerialize(System.Version gdsDeviceChannelComponentsStateVersion);
        string CreateJson(IEnumerable<IConfigurableCommissioningComponent> components);
    }
}
