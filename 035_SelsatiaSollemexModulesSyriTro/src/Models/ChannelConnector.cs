/*
 * Holds a channel connector entity, made of a logical name and a parameter sets model, and looks
 * up parameters by set key and parameter id. It reports no foreign URN associations, the undefined
 * addressing prefix and the channel connection separator group.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Models;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.SyriTro.Models
{
    public class ChannelConnector : EntityModelBase,
                                    IChannelConnector
    {
        public ChannelConnector(IIdObject idObject, Func<IParameterSetsModel> parameterSetsCreator)
            : base(idObject)
        {
            // The factory runs once per instance here; the property stays settable, so a caller
            // may replace the model later.
            this.ParameterSetsModel = parameterSetsCreator();
            // Starts as an empty collection, so the connector advertises no foreign URN
            // associations.
            this.ForeignUrnAssociationCollection = new QualifiedName[] { };
        }

        public string LogicalName { get; set; }

        public IParameterSetsModel ParameterSetsModel { get; set; }

        public string AddressingSchemePrefix => EntityAddressingSchemeConstants.UndefinedPrefix;

        public AddressingSchemePreSeparatorGroup AddressingSchemePreSeparatorGroup => AddressingSchemePreSeparatorGroup.ChannelConnection;

        public IEnumerable<QualifiedName> ForeignUrnAssociationCollection { get; }

        public void SetForeignUrn(string urn)
        {
        }

        public IParameterModel GetParameterSetParameter(string parameterSetKey, string parameterId)
        {
            // When the set lookup yields null, null is returned instead of indexing further for
            // the parameter.
            return ParameterSetsModel[parameterSetKey]?[parameterId];
        }
    }
}
