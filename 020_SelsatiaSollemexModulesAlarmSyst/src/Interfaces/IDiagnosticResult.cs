/*
 * Describes one diagnostic run: its time, its test mode, and each component's signal quality and
 * event count.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    using System;
    using System.Collections.Generic;
    using Enumerations;

    public interface IDiagnosticComponentResult
    {
        string ComponentId { get; }

        int SignalQuality { get; }

        int EventCount { get; }
    }

    public interface IDiagnosticResult
    {
        DateTime TimeStamp { get; }

        DiagnosticTestMode TestMode { get; }

        IEnumerable<IDiagnosticComponentResult> Components { get; }
    }
}
