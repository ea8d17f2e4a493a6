/*
 * Fields every raw parameter model shares: identity (Id, Key, Label, Index), an optional count,
 * dependency parameters and conditions, behaviour flags, grouping, help text, change attributes
 * and reference settings. All its flags and enums are nullable, so a raw model can leave any of
 * them unset.
 */
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Universal.Types;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package
{
    public interface IRawParameterModelBase
    {
        string Id { get; }

        string Key { get; }

        string Label { get; }

        string Index { get; }

        int? Count { get; }

        IEnumerable<string> DependencyParameter { get; }

        IEnumerable<string> DependencyConditions { get; }

        ObvobexHintEnum? ObvobexHint { get; }

        bool? Persist { get; }

        bool? CopyToChannel { get; }

        ParameterAdoptionType? Adoptable { get; }

        bool? UsedInConfiguration { get; }

        /// <summary>
        /// Kept as raw XML elements rather than being parsed into typed values.
        /// </summary>
        IEnumerable<XElement> GdsMetaInformation { get; }

        string GroupId { get; }

        string HelpText { get; }

        IEnumerable<IRawParameterChangeAttributes> ChangeAttributes { get; }

        bool? Reference { get; }

        string ReferenceSet { get; }

        string ReferenceKey { get; }

        ParameterReferenceType? ReferenceType { get; }
    }
}
