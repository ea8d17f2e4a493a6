/*
 * Wraps one connectable channel with lookups of its channel URN, style URN and mapping list. None
 * of these is stored at construction: each property read asks the investigator or calls the
 * supplied delegate again, so results follow later changes to the connectable or to the mapping
 * source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Mapping;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Services;

namespace Selsatia.Sollemex.Modules.SyriTro.Mapping
{
    public class DualTecChannelInformation : IDualTecChannelInformation
    {
        private readonly IDualTecInformationParameterInvestigator dualTecInformationParameterInvestigator;
        private readonly Func<IEnumerable<IPackageDualTecMapping>> getMappings;

        public DualTecChannelInformation(IDualTecInformationParameterInvestigator dualTecInformationParameterInvestigator,
                                         IChannelConnectorConnectable connectable,
                                         Func<IEnumerable<IPackageDualTecMapping>> getMappings)
        {
            this.dualTecInformationParameterInvestigator = dualTecInformationParameterInvestigator;
            this.getMappings = getMappings;
            Connectable = connectable;
        }

        public IChannelConnectorConnectable Connectable { get; }

        /// <summary>
        /// Null when the investigator returns no channel URN parameter, because the
        /// null-conditional stops before ValueString is read.
        /// </summary>
        public string DualTecChannelUrn => dualTecInformationParameterInvestigator.GetChannelUrn(Connectable)?.ValueString;

        public string DualTecStyleUrn => dualTecInformationParameterInvestigator.GetStyleUrn(Connectable)?.ValueString;

        /// <summary>
        /// Calls the delegate on every read and copies its result into a new array; a null sequence
        /// gives an empty array, so callers never receive null.
        /// </summary>
        public IPackageDualTecMapping[] Mappings => getMappings()?.ToArray() ?? Array.Empty<IPackageDualTecMapping>();
    }
}
