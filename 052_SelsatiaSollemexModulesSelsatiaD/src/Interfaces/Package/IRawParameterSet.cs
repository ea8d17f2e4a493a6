/*
 * Raw parameter set: a key, its raw parameters, and nullable hint, persist, copy-to-channel,
 * adoption and configuration flags matching those on IRawParameterModelBase.
 */
using Selsatia.Sollemex.Universal.Types;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package
{
    public interface IRawParameterSet
    {
        string Key { get; }

        IEnumerable<IRawParameterModelBase> Parameters { get; }

        ObvobexHintEnum? ObvobexHint { get; }

        bool? Persist { get; }

        bool? CopyToChannel { get; }

        Core.Contracts.Package.ParameterAdoptionType? Adoptable { get; }

        bool? UsedInConfiguration { get; }
    }
}
