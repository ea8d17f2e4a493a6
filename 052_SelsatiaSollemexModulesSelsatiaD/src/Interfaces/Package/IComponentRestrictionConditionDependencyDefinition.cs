/*
 * Cloneable dependency holding an attribute name in Attrbute and a compiled Regex in Value.
 */
using System;
using System.Text.RegularExpressions;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package
{
    public interface IComponentRestrictionConditionDependencyDefinition : ICloneable
    {
        string Attrbute { get; }

        Regex Value { get; }
    }
}
