/*
 * Raw parameter that keeps its default, values, ShowDerived, bounds, ranges, resolution, unit,
 * digits and validity expression as strings, where the integer, uint and float models use typed
 * numbers. Its encoding and byte length are optional.
 */
using Selsatia.Sollemex.Universal.Types;
using System;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package
{
    public interface IRawParameterDefaultModel : IRawParameterModelBase
    {
        string DefaultValue { get; }

        IEnumerable<string> Values { get; }

        string ShowDerived { get; }

        string Minimum { get; }

        string Maximum { get; }

        IEnumerable<Tuple<Tuple<string, string>, Tuple<string, string>>> Ranges { get; }

        string Resolution { get; }

        string Unit { get; }

        string Digits { get; }

        string ValidityExpression { get; }

        EncodingTypeEnum? Encoding { get; }

        int? ByteLength { get; }
    }
}
