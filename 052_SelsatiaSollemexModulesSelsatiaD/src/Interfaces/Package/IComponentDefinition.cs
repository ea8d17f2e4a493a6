/*
 * Top-level component definition: the component base shape plus a BaseUrn and sub-component
 * definitions keyed by string.
 */
using System.Collections.Generic;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package
{
    public interface IComponentDefinition : IComponentBase, IComponentDefinitionBase
    {
        string BaseUrn { get; }

        IDictionary<string, IComponentSubComponentDefinition> SubComponents { get; }
    }
}
