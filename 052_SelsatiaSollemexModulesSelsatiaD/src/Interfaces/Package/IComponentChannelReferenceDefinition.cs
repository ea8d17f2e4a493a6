/*
 * Cloneable channel reference definition: besides name, type URN and icon, it names a ReferenceUrn
 * and holds a count, a dependency parameter and condition, and parameters keyed by string.
 */
using Selsatia.Sollemex.Core.Contracts.Package;
using System;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package
{
    public interface IComponentChannelReferenceDefinition : ICloneable
    {
        string Name { get; }

        string TypeUrn { get; }

        string ReferenceUrn { get; }

        int DefaultIcon { get; }

        int Count { get; }

        string DependencyParameter { get; }

        string DependencyCondition { get; }

        IDictionary<string, IPackageParameterModelBase> Parameter { get; }
    }
}
