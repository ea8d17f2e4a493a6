/*
 * Overwrites the parameters of a parameter host with string values supplied by name, falling back
 * to each parameter's default when a value fails to parse or validate. Adapt matches the given
 * parameters to host parameters by key and passes each match to SetValue. SetValue chooses a typed
 * setter from the model's type string, then hands the parameter to the parameter service for
 * update. SaveChanges runs once, after all parameters are handled. Each typed setter does nothing
 * when the model does not implement the matching interface.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Core.Contracts.ProjectCreation;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Logging;
using JetBrains.Annotations;
using log4net;
using IParameter = Selsatia.Sollemex.Core.Contracts.ProjectCreation.IParameter;

namespace Selsatia.Sollemex.Core.Project.ProjectCreation
{
    /// <summary>
    /// This class is responsible to read parameter information from an <see cref="IParameterHostModel"/> and adapt the parameter from another resource.
    /// </summary>
    [UsedImplicitly]
    public class ParameterAdaptionOperation : IParameterAdaptionOperation
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(ParameterAdaptionOperation));

        private readonly IParameterService parameterService;

        private readonly IParameterValueEvaluator parameterValueEvaluator;
        
        public ParameterAdaptionOperation(IParameterService parameterService, IParameterValueEvaluator parameterValueEvaluator)
        {
            this.parameterService = parameterService;
            this.parameterValueEvaluator = parameterValueEvaluator;
        }

        /// <summary>
        /// This method adapts parameters in the <paramref name="model"/> to the values declared in the <paramref name="parameters"/> collection.
        /// If a value could not be assigned to a parameter. The default value will be set.
        /// </summary>
        /// <param name="model">The model which includes the parameters.</param>
        /// <param name="parameters">The collection of parameters. This collection includes values as string.</param>
        public void Adapt(IGenericParameterHostModel model, IEnumerable<IParameter> parameters, IRepository repository)
        {
            // Materialised once so the FirstOrDefault search per host parameter does not
            // re-enumerate the input.
            var modifiedParameters = parameters.ToArray();

            foreach (IGenericParameterModel genericParameterModel in model.Parameters)
            {
                // Matching uses string.Equals, so it is ordinal and case-sensitive; with duplicate
                // names the first supplied parameter wins. Host parameters with no match or a null
                // Value are not touched and not passed to the service.
                IParameter parameter = modifiedParameters.FirstOrDefault(parameter1 => parameter1.Name.Equals(genericParameterModel.Key));
                if (parameter != null)
                {
                    string value = parameter.Value;
                    if (value != null)
                    {
                        SetValue(model, genericParameterModel, value, repository);
                    }
                }
            }

            // Called even when no parameter matched.
            repository.SaveChanges();
        }

        /// <summary>
        /// The switch compares the type string exactly, so "String" falls to the warning branch.
        /// Update at the end runs for every parameter that reaches here, including unsupported
        /// types and models whose cast failed and whose value was left unchanged.
        /// </summary>
        private void SetValue(IGenericParameterHostModel parameterModel, IGenericParameterModel genericParameterModel, string jsonValue,
                              IRepository repository)
        {
            switch (genericParameterModel.Type)
            {
                case "string":
                    TrySetString(genericParameterModel, jsonValue);
                    break;
                case "enum":
                    TrySetEnumeration(genericParameterModel, jsonValue);
                    break;
                case "unsigned":
                    TrySetUnsignedInteger(genericParameterModel, jsonValue);
                    break;
                case "integer":
                    TrySetInteger(genericParameterModel, jsonValue);
                    break;
                case "float":
                    TrySetFloat(genericParameterModel, jsonValue);
                    break;
                case "bool":
                    TrySetBool(genericParameterModel, jsonValue);
                    break;
                default:
                    Log.Warn("The parameter with key " + genericParameterModel.Key + " has unsupported type " + genericParameterModel.Type + " on parameter host " + parameterModel.LogicalName + " and could not be changed.");
                    break;
            }

            parameterService.Update(parameterModel, genericParameterModel, repository);
        }
        
        private void TrySetString(IGenericParameterModel model, string value)
        {
            var genericParameterStringModel = model as IGenericParameterStringModel;
            if (genericParameterStringModel != null)
            {
                // Any value the evaluator rejects is replaced by DefaultValue.
                genericParameterStringModel.Value = parameterValueEvaluator.ValidateValue(genericParameterStringModel, value) ? value : genericParameterStringModel.DefaultValue;
            }
        }

        /// <summary>
        /// Only a value found in the model's Values is accepted; the evaluator is not consulted for
        /// enumerations.
        /// </summary>
        private void TrySetEnumeration(IGenericParameterModel model, string value)
        {
            var genericParameterEnumModel = model as IGenericParameterEnumModel;
            if (genericParameterEnumModel != null)
            {
                genericParameterEnumModel.SetValue(genericParameterEnumModel.Values.Contains(value) ? value : genericParameterEnumModel.DefaultValue);
            }
        }

        /// <summary>
        /// Parsing uses the invariant culture with NumberStyles.Integer, which allows surrounding
        /// whitespace and a sign. "42" that passes validation sets 42. "-5" fails to parse as uint,
        /// so DefaultValue is used, and that default is not validated. If the default does not
        /// parse either, Value stays as it was.
        /// </summary>
        private void TrySetUnsignedInteger(IGenericParameterModel model, string value)
        {
            var model1 = model as IGenericParameterUIntModel;
            if (model1 != null)
            {
                uint uintValue;
                if (uint.TryParse(value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out uintValue)
                    && parameterValueEvaluator.ValidateValue(model1, uintValue))
                {
                    model1.Value = uintValue;
                    return;
                }

                if (uint.TryParse(model1.DefaultValue, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out uintValue))
                {
                    model1.Value = uintValue;
                }
            }
        }

        /// <summary>
        /// Same flow as the unsigned case: "2147483648" overflows int, fails to parse and falls
        /// back to DefaultValue.
        /// </summary>
        private void TrySetInteger(IGenericParameterModel model, string value)
        {
            var model1 = model as IGenericParameterIntModel;
            if (model1 != null)
            {
                int intValue;
                if (int.TryParse(value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out intValue)
                    && parameterValueEvaluator.ValidateValue(model1, intValue))
                {
                    model1.Value = intValue;
                    return;
                }

                if (int.TryParse(model1.DefaultValue, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out intValue))
                {
                    model1.Value = intValue;
                }
            }
        }

        /// <summary>
        /// NumberStyles.Float with the invariant culture accepts a decimal point and exponent but
        /// no thousands separator: "1.5" gives 1.5, "1e3" gives 1000, and "1,5" fails and falls
        /// back to DefaultValue.
        /// </summary>
        private void TrySetFloat(IGenericParameterModel model, string value)
        {
            var model1 = model as IGenericParameterFloatModel;
            if (model1 != null)
            {
                double floatValue;
                if (double.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out floatValue)
                    && parameterValueEvaluator.ValidateValue(model1, floatValue))
                {
                    model1.Value = floatValue;
                    return;
                }

                if (double.TryParse(model1.DefaultValue, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out floatValue))
                {
                    model1.Value = floatValue;
                }
            }
        }

        /// <summary>
        /// Accepts "true" or "false" (bool.TryParse ignores case), then any integer, where 0 gives
        /// false and other values such as 7 give true. Otherwise DefaultValue is parsed; if that
        /// also fails, the value is unchanged. No evaluator check applies here.
        /// </summary>
        private void TrySetBool(IGenericParameterModel model, string value)
        {
            var model1 = model as IGenericParameterBoolModel;
            if (model1 != null)
            {
                bool _bool;
                if (bool.TryParse(value, out _bool))
                {
                    model1.SetValue(_bool);
                    return;
                }

                int _int;
                if (int.TryParse(value, out _int))
                {
                    model1.SetValue(!_int.Equals(0));
                    return;
                }

                if (bool.TryParse(model1.DefaultValue, out _bool))
                {
                    model1.SetValue(_bool);
                }
            }
        }
    }
}
