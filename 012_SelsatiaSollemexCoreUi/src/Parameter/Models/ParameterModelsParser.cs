/*
 * Converts between parameter XML and parameter models through two parsers: one for parameter sets
 * and one for generic parameters. The generic parser is created at construction for a named
 * parameter set, "Visu" unless given. Parsing reads the sets XML as a whole and each direct child
 * of the generic XML as one parameter. Serializing first has the usage evaluator assess all
 * parameters for that set. It then sends non-generic usages to the sets parser, and generic ones,
 * paired with their unused flag, to the generic parser.
 */
namespace Selsatia.Sollemex.Core.Ui.Parameter.Models
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using Selsatia.Sollemex.Core.Contracts.Parameter;

    public class ParameterModelsParser : IParameterModelsParser
    {
        private readonly IParameterSetsModelParser parameterSetsModelParser;
        private readonly IGenericParameterModelParser genericParameterModelParser;
        private readonly IParameterUsageEvaluator parameterUsageEvaluator;
        private readonly string parameterSet;

        public ParameterModelsParser(IParameterSetsModelParser parameterSetsModelParser,
                                     Func<string, IGenericParameterModelParser> genericParameterModelParserCreator,
                                     IParameterUsageEvaluator parameterUsageEvaluator,
                                     string parameterSet = "Visu")
        {
            this.parameterSetsModelParser = parameterSetsModelParser;
            // The factory is invoked once, with the same set name later passed to the usage
            // evaluator, so parsing and serializing use one parser bound to that set.
            this.genericParameterModelParser = genericParameterModelParserCreator.Invoke(parameterSet);
            this.parameterUsageEvaluator = parameterUsageEvaluator;
            this.parameterSet = parameterSet;
        }

        public void Parse(XElement parameterSetsXml, XElement genericParametersXml, out IParameterSetsModel parameterSetsModel, out IEnumerable<IGenericParameterModel> genericParameters)
        {
            parameterSetsModel = this.parameterSetsModelParser.Parse(parameterSetsXml);

            // A null genericParametersXml gives an empty result. Otherwise ToArray parses every
            // child element at once, so parsing errors surface here rather than on later
            // enumeration.
            genericParameters =
                genericParametersXml?.Elements().Select(this.genericParameterModelParser.ParseSingleParameter).ToArray() ??
                Enumerable.Empty<IGenericParameterModel>();
        }

        public void Serialize(IParameterSetsModel parameterSetsModel, IGenericParameterModelBaseList genericParameters, out XElement? parameterSetsXml, out IEnumerable<XElement>? genericParameterXmls)
        {
            // The evaluator's result is materialised once, so both filters below read the same
            // array.
            var parameters = this.parameterUsageEvaluator.EvaluateParameters(parameterSetsModel, genericParameters, this.parameterSet, true)?.ToArray();

            var nonGenericParameters = this.FilterParameters(parameters).ToArray();
            var genericParameterModels = this.FilterGenericParameters(parameters).ToArray();

            parameterSetsXml = this.parameterSetsModelParser.Serialize(parameterSetsModel, nonGenericParameters);
            genericParameterXmls = this.genericParameterModelParser.Serialize(genericParameterModels);
        }

        public void Update(IParameterSetsModel parameterSetsModel, IGenericParameterModelBaseList genericParameters, XElement parameterSetsXml, XElement genericParametersXml)
        {
            this.parameterSetsModelParser.Update(parameterSetsModel, parameterSetsXml);
            this.genericParameterModelParser.UpdateParameters(genericParameters, genericParametersXml);
        }

        private IEnumerable<IEvaluatedParameterUsage> FilterParameters(IEnumerable<IEvaluatedParameterUsage> evaluatedParameters, bool genericParameter = false)
        {
            return evaluatedParameters.Where(evaluatedParameter => evaluatedParameter.IsGeneric == genericParameter);
        }

        private IEnumerable<Tuple<IGenericParameterModel, bool>> FilterGenericParameters(IEvaluatedParameterUsage[] parameters)
        {
            // Generic usages whose model is not an IGenericParameterModel are dropped. Each
            // remaining one becomes a pair of the model and its IsUnused flag.
            return this.FilterParameters(parameters, true).Where(parameter => parameter.Model is IGenericParameterModel)
                .Select(parameter => new Tuple<IGenericParameterModel, bool>(parameter.Model as IGenericParameterModel, parameter.IsUnused));
        }
    }
}
