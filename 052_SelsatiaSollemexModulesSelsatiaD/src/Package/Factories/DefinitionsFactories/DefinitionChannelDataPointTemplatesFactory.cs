using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Factories.DefinitionsFactories
{
    /// <summary>
    /// Builds the data point templates of a channel keyed by index: the template's data points first, then the raw
    /// data points, whose values win over the template's at the same index. A raw data point without index is left out.
    /// </summary>
    public class DefinitionChannelDataPointTemplatesFactory : IDefinitionChannelDataPointTemplatesFactory
    {
        public IDictionary<int, IChannelDataPointTemplateDefinition> Create(params RawDefinitionsModel.ChannelDataPointTemplate[] rawDataPoints) => this.Create(null, rawDataPoints);

        public IDictionary<int, IChannelDataPointTemplateDefinition> Create(IDictionary<int, IChannelDataPointTemplateDefinition> templateDataPoints = null, params RawDefinitionsModel.ChannelDataPointTemplate[] rawDataPoints)
        {
            var result = templateDataPoints?.ToDictionary(entry => entry.Key, entry => entry.Value) ?? new Dictionary<int, IChannelDataPointTemplateDefinition>();
            foreach (var rawDataPoint in (rawDataPoints ?? new RawDefinitionsModel.ChannelDataPointTemplate[0]).Where(dataPoint => dataPoint?.Index != null))
            {
                var index = rawDataPoint.Index.Value;
                result.TryGetValue(index, out var template);
                result[index] = new PackageDefinitionsModel.ChannelDataPointTemplate
                {
                    Index = index,
                    DatapointType = rawDataPoint.DatapointType ?? template?.DatapointType,
                    DefaultValue = rawDataPoint.DefaultValue ?? template?.DefaultValue,
                    DefaultValueInit = rawDataPoint.DefaultValueInit ?? template?.DefaultValueInit,
                    SaveValue = rawDataPoint.SaveValue ?? template?.SaveValue
                };
            }

            return result;
        }
    }
}
