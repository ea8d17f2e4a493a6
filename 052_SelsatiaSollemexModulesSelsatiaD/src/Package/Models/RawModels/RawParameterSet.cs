/*
 * Holds one parameter set from a device plugin description as an IRawParameterSet: a key, its
 * parameters and optional flags, with internal setters so only this assembly fills it in.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels
{
    public class RawParameterSet: IRawParameterSet
    {
        public string Key { get; internal set; }

        public IEnumerable<IRawParameterModelBase> Parameters { get; internal set; }

        /// <summary>
        /// These values are nullable, so null keeps an unset value apart from false or a chosen
        /// hint.
        /// </summary>
        public ObvobexHintEnum? ObvobexHint { get; internal set; }
        public bool? Persist { get; internal set; }
        public bool? CopyToChannel { get; internal set; }
        public ParameterAdoptionType? Adoptable { get; internal set; }
        public bool? UsedInConfiguration { get; internal set; }
    }
}
