/*
 * Cloneable sub-component definition with the full component base shape, plus a count, a Max and a
 * SubComponentType.
 */
using Selsatia.Sollemex.Core.Contracts.Package;
using System;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package
{
    public interface IComponentSubComponentDefinition : IComponentBase, IComponentDefinitionBase, ICloneable
    {
        int Count { get; }

        int Max { get; }

        SubComponentType Type { get; }
    }
}
