/*
 * Raw float parameter with a string default, optional double bounds, resolution and digit count, a
 * unit, and ranges whose two ends each pair a string with a double.
 */
using System;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package
{
    public interface IRawParameterFloatModel : IRawParameterModelBase
    {
        string DefaultValue { get; }

        double? Minimum { get; }

        double? Maximum { get; }

        IEnumerable<Tuple<Tuple<string, double>, Tuple<string, double>>> Ranges { get; }

        double? Resolution { get; }

        string Unit { get; }

        int? Digits { get; }
    }
}
