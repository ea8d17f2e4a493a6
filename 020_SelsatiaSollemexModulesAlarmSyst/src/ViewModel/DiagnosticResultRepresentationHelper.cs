/*
 * Maps the string codes of alarm diagnostic data points to localized display texts for battery
 * state and signal quality.
 */
#nullable disable
using System;
using System.Collections.Generic;
using Selsatia.Sollemex.Modules.AlarmSystem.Properties;

namespace Selsatia.Sollemex.Modules.AlarmSystem.ViewModel;

public static class DiagnosticResultRepresentationHelper
{
    #region LowBatteryRepresentation

    /// <summary>
    /// Texts are read from the resources once, at type initialization, so a later UI culture change
    /// does not update them. Keys must match exactly, and indexing with an unlisted code throws
    /// KeyNotFoundException.
    /// </summary>
    public static readonly Dictionary<String, String> LowBatteryRepresentation = new Dictionary<String, String>
    {
        {"0", Selsatia.Sollemex.Modules.AlarmSystem.Properties.Resources.AlarmDiagnosticsBatteryGood},
        {"1", Selsatia.Sollemex.Modules.AlarmSystem.Properties.Resources.AlarmDiagnosticsBatteryBad},
    };

    #endregion

    #region SignalQualityRepresentation

    public static readonly Dictionary<String, String> SignalQualityRepresentation = new Dictionary<String, String>
    {
        {"0", Selsatia.Sollemex.Modules.AlarmSystem.Properties.Resources.AlarmDiagnosticsSignalNoConnection},
        {"1", Selsatia.Sollemex.Modules.AlarmSystem.Properties.Resources.AlarmDiagnosticsSignalBad},
        {"2", Selsatia.Sollemex.Modules.AlarmSystem.Properties.Resources.AlarmDiagnosticsSignalGood},
        {"99", Selsatia.Sollemex.Modules.AlarmSystem.Properties.Resources.AlarmDiagnosticsSignalUnknown}
    };

    #endregion
}
