/*
 * Cloneable channel definition inside a component: a count, a dependency parameter and condition,
 * its own parameters and parameter set, and data point templates keyed by int. It also has an
 * optional ConfEstMilliSec and string FromTemplate, FieldType and SlotId values.
 */
using Selsatia.Sollemex.Core.Contracts.Package;
using System;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package
{
    public interface IComponentChannelDefinition : IComponentDefinitionBase, ICloneable
    {
        int Count { get; }

        string DependencyParameter { get; }

        string DependencyCondition { get; }

        IDictionary<string, IPackageParameterModelBase> Parameter { get; }

        IPackageParameterSetsModel ParameterSet { get; }

        IDictionary<int, IChannelDataPointTemplateDefinition> DataPoints { get; }

        int? ConfEstMilliSec { get; }

        string FromTemplate { get; }

        string FieldType { get; }

        string SlotId { get; }
    }
}
