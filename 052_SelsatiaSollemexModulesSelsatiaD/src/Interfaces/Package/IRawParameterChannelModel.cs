/*
 * Raw channel parameter with a list of string values, an optional ShowDerived flag and an optional
 * channel selection restriction.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package
{
    public interface IRawParameterChannelModel : IRawParameterModelBase
    {
        IEnumerable<string> Values { get; }

        bool? ShowDerived { get; }

        ParameterChannelSelectionType? RestrictSelection { get; }
    }
}
