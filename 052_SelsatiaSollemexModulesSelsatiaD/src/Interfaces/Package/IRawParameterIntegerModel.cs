/*
 * Raw integer parameter with a string default, optional int bounds and resolution, a unit, and
 * ranges whose two ends each pair a string with an int.
 */
using System;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package
{
    public interface IRawParameterIntegerModel : IRawParameterModelBase
    {
        string DefaultValue { get; }

        int? Minimum { get; }

        int? Maximum { get; }

        IEnumerable<Tuple<Tuple<string, int>, Tuple<string, int>>> Ranges { get; }

        int? Resolution { get; }

        string Unit { get; }
    }
}
