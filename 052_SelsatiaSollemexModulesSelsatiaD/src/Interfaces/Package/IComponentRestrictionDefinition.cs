/*
 * Cloneable restriction on a component: a RestrictionType, an int Value and a list of condition
 * definitions.
 */
using Selsatia.Sollemex.Core.Contracts.Package;
using System;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package
{
    public interface IComponentRestrictionDefinition : ICloneable
    {
        RestrictionType Type { get; }

        int Value { get; }

        IEnumerable<IComponentRestrictionConditionDefinition> Conditions { get; }
    }
}
