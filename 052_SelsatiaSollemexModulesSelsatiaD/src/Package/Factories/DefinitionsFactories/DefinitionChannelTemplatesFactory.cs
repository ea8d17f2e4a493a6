using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Factories.DefinitionsFactories
{
    /// <summary>
    /// Turns the raw channel templates of the components into channel template definitions keyed by template URN, the
    /// name a component channel refers to with "fromTemplate"; an entry without template URN is left out and the first
    /// entry of a template URN wins.
    /// </summary>
    public class DefinitionChannelTemplatesFactory : IDefinitionsSubFactory<IChannelTemplateDefinition, RawDefinitionsModel.ComponentChannelTemplate>
    {
        private readonly IComponentParameterFactory parameterFactory;
        private readonly IParameterSetsFactory parameterSetsFactory;
        private readonly IDefinitionChannelDataPointTemplatesFactory dataPointTemplatesFactory;

        public DefinitionChannelTemplatesFactory(IComponentParameterFactory parameterFactory, IParameterSetsFactory parameterSetsFactory, IDefinitionChannelDataPointTemplatesFactory dataPointTemplatesFactory)
        {
            this.parameterFactory = parameterFactory;
            this.parameterSetsFactory = parameterSetsFactory;
            this.dataPointTemplatesFactory = dataPointTemplatesFactory;
        }

        public IDictionary<string, IChannelTemplateDefinition> Create(IEnumerable<RawDefinitionsModel.ComponentChannelTemplate> rawModels, params object[] args)
        {
            var result = new Dictionary<string, IChannelTemplateDefinition>();
            foreach (var rawModel in rawModels.Where(model => !string.IsNullOrWhiteSpace(model.TemplateUrn) && !result.ContainsKey(model.TemplateUrn)))
            {
                var parameters = new Dictionary<string, IPackageParameterModelBase>();
                foreach (var parameter in (rawModel.Parameter ?? new IRawParameterModelBase[0]).Select(parameter => this.parameterFactory.Create(parameter)).Where(parameter => parameter?.Id != null && !parameters.ContainsKey(parameter.Id)))
                {
                    parameters.Add(parameter.Id, parameter);
                }

                result.Add(rawModel.TemplateUrn, new PackageDefinitionsModel.ChannelTemplate
                {
                    TemplateUrn = rawModel.TemplateUrn,
                    Urn = rawModel.TypeUrn,
                    FieldType = rawModel.FieldType,
                    Parameter = parameters,
                    ParameterSet = this.parameterSetsFactory.Create(rawModel.ParameterSets?.ToArray()),
                    DataPoints = this.dataPointTemplatesFactory.Create(rawModel.DataPoints?.ToArray())
                });
            }

            return result;
        }
    }
}
