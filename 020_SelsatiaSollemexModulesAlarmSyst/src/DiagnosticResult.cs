/*
 * Holds the outcome of one alarm diagnostic run: when it ran, in which test mode, and
 * per-component signal quality and event counts. Setters are internal, so only code in this
 * assembly fills these values.
 */
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using static System.Diagnostics.Debug;

namespace Selsatia.Sollemex.Modules.AlarmSystem
{
    public class DiagnosticResult : IDiagnosticResult
    {
        [ExcludeFromCodeCoverage]
        public class Component : IDiagnosticComponentResult
        {
            public String ComponentId { get; internal set; }

            public Int32 SignalQuality { get; internal set; }

            public Int32 EventCount { get; internal set; }
        }

        public DateTime TimeStamp { get; internal set; }

        public Enumerations.DiagnosticTestMode TestMode { get; internal set; }

        public IEnumerable<IDiagnosticComponentResult> Components { get; internal set; }
    }
}
