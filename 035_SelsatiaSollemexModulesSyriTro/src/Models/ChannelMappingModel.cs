/*
 * Holds a channel mapping entity that carries feature, channel and mapping type URNs, a logical
 * name and a parameter sets model. It also implements IChannelConnectorConnectable, so it can be
 * passed as a sensor or actuator to the connector operations. Unlike ChannelConnector, it declares
 * one foreign URN association, for feature types.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Types;
using System;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Modules.SyriTro.Models
{
    public class ChannelMappingModel : EntityModelBase,
                                       IChannelMappingModel,
                                       IChannelConnectorConnectable
    {
        public ChannelMappingModel(IIdObject idObject, Func<IParameterSetsModel> parameterSetsCreator)
                                  : base(idObject)
        {
            // The creator delegate is invoked once per instance, so each mapping gets the model
            // that call produces.
            this.ParameterSetsModel = parameterSetsCreator();
            // Declares feature types as the only foreign URN association this entity reports.
            this.ForeignUrnAssociationCollection = new[] { QualifiedName.FeatureTypes };
        }

        public string FeatureTypeUrn { get; set; }

        public string ChannelTypeUrn { get; set; }

        public string MappingTypeUrn { get; set; }

        public string LogicalName { get; set; }

        public string AddressingSchemePrefix => EntityAddressingSchemeConstants.UndefinedPrefix;

        public AddressingSchemePreSeparatorGroup AddressingSchemePreSeparatorGroup => AddressingSchemePreSeparatorGroup.ChannelConnection;

        public IEnumerable<QualifiedName> ForeignUrnAssociationCollection { get; }

        public IParameterSetsModel ParameterSetsModel { get; set; }

        public void SetForeignUrn(string urn)
        {
        }

        public IParameterModel GetParameterSetParameter(string parameterSetKey, string parameterId)
        {
            // Returns null rather than indexing further when the named parameter set lookup yields
            // null.
            return ParameterSetsModel[parameterSetKey]?[parameterId];
        }
    }
}
