/*
 * Builds channel data point templates keyed by int from raw template entries; one overload also
 * accepts an existing template dictionary, which defaults to null.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package
{
    public interface IDefinitionChannelDataPointTemplatesFactory
    {
        IDictionary<int, IChannelDataPointTemplateDefinition> Create(params RawDefinitionsModel.ChannelDataPointTemplate[] rawDataPoints);

        /// <summary>
        /// A call that passes only raw templates positionally binds to the first overload, because
        /// its first argument cannot convert to the dictionary type.
        /// </summary>
        IDictionary<int, IChannelDataPointTemplateDefinition> Create(IDictionary<int, IChannelDataPointTemplateDefinition> templateDataPoints = null, params RawDefinitionsModel.ChannelDataPointTemplate[] rawDataPoints);
    }
}
