/*
 * Common shape of component and sub-component definitions: on top of type URN, name and icon, it
 * holds channels, parameters and channel references keyed by string, plus parameter sets,
 * restrictions, slot definitions and an optional ConfEstMilliSec.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package
{
    public interface IComponentBase : IComponentDefinitionBase
    {
        IDictionary<string, IComponentChannelDefinition> Channels { get; }

        IDictionary<string, IPackageParameterModelBase> Parameter { get; }

        IPackageParameterSetsModel ParameterSets { get; }

        IDictionary<string, IComponentChannelReferenceDefinition> ChannelReferences { get; }

        IEnumerable<IComponentRestrictionDefinition> Restrictions { get; }

        IPackageSlotsDefinitionsModel SlotsDefinitions { get; }

        int? ConfEstMilliSec { get; }
    }
}
