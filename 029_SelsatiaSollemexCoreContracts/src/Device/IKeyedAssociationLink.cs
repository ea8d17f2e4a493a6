/*
 * Association link that also exposes its target keys and resolves one key by qualified target
 * name.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public interface IKeyedAssociationLink : IAssociationLink, IServiceObject
    {
        IEnumerable<IKey> TargetKeys { get; }
        IKey GetTarget(QualifiedName targetName);
    }
}
