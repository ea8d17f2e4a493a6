namespace Selsatia.Sollemex.Core.Contracts.Package.DeviceFeatures
{
  using System.Collections.Generic;

  /// <summary>
  /// Id and Name identify the channel. Datapoints maps internal names to external ones.
  /// </summary>
  public interface IPackageFeaturedChannel
  {
    string Id { get; }

    string Name { get; }

    /// <summary>
    /// Urn of the new created channel in the providing device (channelTypeUrn)
    /// </summary>
    string TypeUrn { get; }

    /// <summary>
    /// Wahlweise Zuweisung der DisplayNameRule der erzeugten Channels der Mapping-Definitions (SETUP-Channels)
    /// Bei leerem Eintrag wird der auch so zugewiesen. D.h. unterhalb und nach der Config-Synchronisation, existiert der Eintrag danach auch nicht mehr.
    /// Die Trimmung der Zeichenkette ist NICHT case(s)-sensitive.
    /// Inhalt: "display:channel.name1[,name2]"/"display:datapoint.value"/"display:none", oder leer
    /// </summary>
    string DisplayNameRule { get; }

    /// <summary>
    /// Wahlweise Zuweisung der IconProviderRule der erzeugten Channels der Mapping-Definitions (SETUP-Channels)
    /// Bei leerem Eintrag wird der auch so zugewiesen. D.h. unterhalb und nach der Config-Synchronisation, existiert der Eintrag danach auch nicht mehr.
    /// Inhalt: "iconprovider:rule", oder leer
    /// </summary>
    string IconProviderRule { get; }

    /// <summary>
    /// Datapoint name mappings for the created channel.
    /// </summary>
    IEnumerable<IPackageFeaturedChannelDatapoint> Datapoints { get; }
  }
}
