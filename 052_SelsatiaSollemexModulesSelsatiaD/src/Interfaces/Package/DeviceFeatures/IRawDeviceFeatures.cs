namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package.DeviceFeatures;
using System.Collections.Generic;

/// <summary>
///   Definiert 'Geräteweite' Features, die global auf dem Device angeboten werden können.
/// </summary>
public interface IRawDeviceFeatures
{
    IEnumerable<IRawProvidedFeature> ProvidedFeatures { get; }

    /// <summary>
    /// Supported features only name the datapoints to use, while provided features bring their own
    /// channels.
    /// </summary>
    IEnumerable<IRawSupportedFeature> SupportedFeatures { get; }

    IRawSlotsDefinitions SlotDefinitions { get; }
}
