/*
 * Raw unsigned integer parameter with a string default, optional uint bounds and resolution, a
 * unit, and ranges whose two ends each pair a string with a uint.
 */
using System;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package
{
    public interface IRawParameterUIntegerModel : IRawParameterModelBase
    {
        string DefaultValue { get; }

        uint? Minimum { get; }

        uint? Maximum { get; }

        IEnumerable<Tuple<Tuple<string, uint>, Tuple<string, uint>>> Ranges { get; }

        uint? Resolution { get; }

        string Unit { get; }
    }
}
