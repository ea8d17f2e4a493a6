namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package.DeviceFeatures;
using System.Collections.Generic;

/// <summary>
/// A mapping picks a channel by two references: TypeUrn names the feature type, and ChannelTypeUrn
/// names the channel type defined inside that feature.
/// </summary>
public interface IRawChannelMappingDefinition
{
    /// <summary>
    /// Feste Datenpunktbelegungen definierbar
    /// Im Kanaldefinitions-Feature unter Kanal-Feature wird pro Mapping auf eine Kanaltypdefinition im Feature über
    /// einen Verweis auf Type URN und das Ansprechen eines definierten Kanals verwiesen (eindeutige Kennzeichnung der ABs).
    /// </summary>
    string TypeUrn { get; }

    string ChannelTypeUrn { get; }

    string Name { get; }

    IEnumerable<IRawParameterSet> ParameterSets { get; }
}
