/*
 * Cloneable restriction condition: a RestrictionDepedency type and a DepedencyOperator, over a
 * list of attribute dependency definitions.
 */
using Selsatia.Sollemex.Core.Contracts.Package;
using System;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package
{
    public interface IComponentRestrictionConditionDefinition : ICloneable
    {
        RestrictionDepedency Type { get; }
        DepedencyOperator Operator { get; }

        IEnumerable<IComponentRestrictionConditionDependencyDefinition> Dependencies { get; }
    }
}
