/*
 * Propagates a parameter change to dependent parameters. When a parameter changes, each other
 * parameter on the same host whose change attributes list it as a dependency is checked, and each
 * of its set attributes whose regex conditions match the current dependency values overwrites that
 * parameter's value, min, max, unit or hint. Both public methods first flatten the host into
 * set-key and parameter pairs through CollectModels. Dependency references are resolved by the
 * injected dependency evaluator from set key and id, and numeric and unit updates are written
 * through reflection on the parameter's runtime type.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Universal.Types;
using ParameterInfo = System.Reflection.ParameterInfo;

namespace Selsatia.Sollemex.Core.Ui.Parameter.Models
{
    public class ParameterAttributeDependencyEvaluator : IParameterAttributeDependencyEvaluator
    {
        /// <summary>
        /// Supplies the regex options used when a dependency condition is matched against a given
        /// dependency parameter's value.
        /// </summary>
        private readonly IParameterCompareOptionProvider parameterCompareOptionProvider;
        /// <summary>
        /// Decides whether a set key and id match one dependencyParameter entry; every dependency
        /// lookup in this class goes through it.
        /// </summary>
        private readonly IParameterDependencyEvaluator parameterDependencyEvaluator;

        public ParameterAttributeDependencyEvaluator(IParameterCompareOptionProvider parameterCompareOptionProvider,
            IParameterDependencyEvaluator parameterDependencyEvaluator)
        {
            this.parameterCompareOptionProvider = parameterCompareOptionProvider;
            this.parameterDependencyEvaluator = parameterDependencyEvaluator;
        }

        /// <summary>
        /// Flow for one change: flatten the host, select the parameters that depend on
        /// changedParameter, then apply each of their set attributes whose conditions pass. Set
        /// attributes are applied in declaration order, so when several pass, the last one wins for
        /// each field it defines.
        /// </summary>
        public void VerifyUpdateAttributes(IParameterHostBaseModel parameterHostModel,
            IParameterModel changedParameter = null)
        {
            // Built once so the same array serves both the dependency search and every condition
            // check below.
            var allParamaters = CollectModels(parameterHostModel)?.ToArray() ?? Array.Empty<ParameterInformation>();
            // ToArray runs the whole lazy search, including the Single lookup of changedParameter,
            // before any parameter is modified.
            foreach (var parameterInfo in GetParametersWhichHasThisAsDependency(changedParameter, allParamaters)
                .ToArray())
            {
                foreach (var changeAttributes in parameterInfo.ChangeAttributes)
                {
                    foreach (var setAttribute in changeAttributes.SetAttributes)
                    {
                        // Each set attribute is checked on its own, so one failing does not stop
                        // later ones in the same change attributes.
                        if (CanUpdateAttributes(setAttribute, changeAttributes, allParamaters))
                        {
                            // Each update skips a null source field, so a set attribute changes
                            // only the fields it defines.
                            UpdateValue(parameterInfo.Parameter, setAttribute.Value);
                            UpdateMin(parameterInfo.Parameter, setAttribute.Min);
                            UpdateMax(parameterInfo.Parameter, setAttribute.Max);
                            UpdateUnit(parameterInfo.Parameter, setAttribute.Unit);
                            UpdateObvobexHint(parameterInfo.Parameter, setAttribute.ObvobexHint);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Works in the reverse direction of VerifyUpdateAttributes: it yields the parameters that
        /// originParameter's own change attributes name as dependencies, the ones whose values its
        /// conditions read. Results are produced lazily as the caller enumerates.
        /// </summary>
        public IEnumerable<IParameterModel>
            GetDependingParameters(IParameterHostBaseModel parameterHostModel, IParameterModel originParameter)
        {
            var parameterInfoArray = CollectModels(parameterHostModel)?.ToArray();
            // Single throws unless originParameter appears exactly once among the host's
            // parameters.
            var originParameterInfo = parameterInfoArray?.Single(pi => pi.Parameter.Equals(originParameter));
            // Excluding the origin means a dependency entry that refers to the origin itself is
            // not returned.
            var otherParameterInfos =
                parameterInfoArray?.Where(pi => !pi.Equals(originParameterInfo))
                    .ToArray();
            if (otherParameterInfos != null)
            {
                // All dependency entries across the origin's change attributes, flattened; entries
                // a;b and b;c give four entries, yet a parameter matching b is yielded once
                // because Any stops at the first hit.
                var parameterSetKeyAndIds = originParameter.ChangeAttributes.SelectMany(ca => ca.DependencyParameter)
                    .ToArray();
                foreach (var otherParameterInformation in otherParameterInfos)
                {
                    if (parameterSetKeyAndIds.Any(parameterSetKeyAndId =>
                        parameterDependencyEvaluator.CompareSetKeyAndIdWithIdentifier(
                            otherParameterInformation.Set,
                            otherParameterInformation.Id, parameterSetKeyAndId)))
                    {
                        yield return otherParameterInformation.Parameter;
                    }
                }
            }
        }

        /// <summary>
        /// Yields the parameters other than changedParameter that have at least one change
        /// attributes entry with a dependency matching changedParameter's set key and id.
        /// </summary>
        private IEnumerable<ParameterInformation> GetParametersWhichHasThisAsDependency(
            IParameterModel changedParameter,
            params ParameterInformation[] allParamaters)
        {
            // Single throws unless changedParameter occurs exactly once in allParamaters.
            var changedParameterInformation = allParamaters.Single(pi => pi.Parameter.Equals(changedParameter));
            var parameterInfos =
                FilterParameterWithChangeableAttributes(
                    allParamaters.Where(pi => !pi.Parameter.Equals(changedParameter))
                        .ToArray())?.ToArray() ??
                Array.Empty<ParameterInformation>();
            foreach (var parameterInfo in parameterInfos)
            {
                if (parameterInfo.ChangeAttributes.Any(ca =>
                    ca.DependencyParameter.Any(dp =>
                        parameterDependencyEvaluator.CompareSetKeyAndIdWithIdentifier(
                            changedParameterInformation.Set,
                            changedParameterInformation.Id, dp))))
                {
                    yield return parameterInfo;
                }
            }
        }

        /// <summary>
        /// Returns true when every position that has both a resolved dependency parameter and a
        /// non-null condition matches that parameter's current value. Positions pair
        /// DependencyParameter entries with DependencyConditions entries: parameters A;B with
        /// conditions ^1$;^on$ pass only when A's value matches ^1$ and B's matches ^on$. An
        /// unresolved parameter, a missing condition or no dependencies at all leave the result
        /// true.
        /// </summary>
        private bool CanUpdateAttributes(IParameterSetAttribute setAttribute,
            IParameterChangeAttributes changeAttributes,
            params ParameterInformation[] allParameters)
        {
            bool dependencyMatched = false;
            var dependingParameterInfo =
                GetRelatedParameterWithPosition(allParameters, changeAttributes);
            // GetRelatedParameterWithPosition always returns a dictionary, so this branch always
            // runs and the result starts as true.
            if (dependingParameterInfo != null)
            {
                dependencyMatched = true;
                var setAttributes = setAttribute.DependencyConditions.ToArray();
                foreach (var position in dependingParameterInfo.Keys)
                {
                    // Positions past the end of the condition list count as unconditioned, so
                    // fewer conditions than dependencies only constrain the first ones.
                    if (setAttributes.Length > position)
                    {
                        var dependencyCondition = setAttributes[position];
                        if (dependencyCondition != null)
                        {
                            // Once any condition fails the result stays false; later matches
                            // cannot restore it.
                            dependencyMatched &=
                                Regex.IsMatch(dependingParameterInfo[position].ValueString, dependencyCondition,
                                    parameterCompareOptionProvider.GetOptions(dependingParameterInfo[position]
                                        .Parameter));
                        }
                    }
                }
            }

            return dependencyMatched;
        }

        /// <summary>
        /// Maps each DependencyParameter index to the first parameter matching it; indexes with no
        /// match are left out, so keys can have gaps, for example 0 and 2 when the middle of three
        /// entries is unknown. The search covers every collected parameter, including the changed
        /// one and the dependent one.
        /// </summary>
        private IDictionary<int, ParameterInformation> GetRelatedParameterWithPosition(
            ParameterInformation[] dependingParameterInformation,
            IParameterChangeAttributes parameterChangeAttributes)
        {
            IDictionary<int, ParameterInformation> result = new Dictionary<int, ParameterInformation>();
            var dependingParameterSetKeyAndIds = parameterChangeAttributes.DependencyParameter.ToArray();
            for (int position = 0; position < dependingParameterSetKeyAndIds.Length; position++)
            {
                var parameterInformation = dependingParameterInformation.FirstOrDefault(
                    dpi => parameterDependencyEvaluator.CompareSetKeyAndIdWithIdentifier(dpi.Set,
                        dpi.Id, dependingParameterSetKeyAndIds[position]));
                if (parameterInformation != null)
                {
                    result.Add(position, parameterInformation);
                }
            }

            return result;
        }

        private void UpdateValue(IParameterModel originParameter, string value)
        {
            // Skipping an equal value avoids a redundant SetValue call.
            if (value != null && originParameter.ValueString != value)
            {
                originParameter.SetValue<string>(value);
            }
        }

        private void UpdateMin(IParameterModel originParameter, string min)
        {
            UpdateNumeric(originParameter, "Min", min);
        }

        private void UpdateMax(IParameterModel originParameter, string max)
        {
            UpdateNumeric(originParameter, "Max", max);
        }

        /// <summary>
        /// Parses the text with the invariant culture according to the model's numeric kind and
        /// writes it to the named property; text that does not parse for that kind leaves the
        /// property unchanged. For float models thousands separators are allowed, so 1,000.5
        /// becomes 1000.5, while -3 cannot be parsed for a uint model.
        /// </summary>
        private void UpdateNumeric(IParameterModel originParameter, string propertyName, string propertyValue)
        {
            if (propertyValue != null)
            {
                if (originParameter is IParameterIntModel intModel &&
                    int.TryParse(propertyValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out var number))
                {
                    UpdateProperty(intModel, propertyName, number);
                }
                else if (originParameter is IParameterUIntModel uintModel &&
                         uint.TryParse(propertyValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out var unumber))
                {
                    UpdateProperty(uintModel, propertyName, unumber);
                }
                else if (originParameter is IParameterFloatModel floatModel &&
                         double.TryParse(propertyValue, NumberStyles.Float | NumberStyles.AllowThousands,
                             CultureInfo.InvariantCulture, out var doubleNumber))
                {
                    UpdateProperty(floatModel, propertyName, doubleNumber);
                }
            }
        }

        /// <summary>
        /// Sets a property by name on the parameter's runtime type and does nothing when no such
        /// property exists. The value is passed boxed, so its type must fit the property's type for
        /// Invoke to succeed.
        /// </summary>
        private void UpdateProperty<TParameter, TValue>(TParameter parameter, string propertyName, TValue value)
            where TParameter : class, IParameterModel
        {
            var propertyInfo = parameter.GetType()
                .GetProperty(propertyName);
            propertyInfo?.SetMethod.Invoke(parameter, new object[] {value});
        }

        /// <summary>
        /// Only null is skipped, so an empty unit string is still written.
        /// </summary>
        private void UpdateUnit(IParameterModel originParameter, string unit)
        {
            if (unit != null)
            {
                var propertyInfo = originParameter.GetType()
                    .GetProperty("Unit");
                propertyInfo?.SetMethod.Invoke(originParameter, new object[] {unit});
            }
        }

        private void UpdateObvobexHint(IParameterModel originParameter, ObvobexHintEnum? obvobexHint)
        {
            if (obvobexHint != null)
            {
                // Because obvobexHint has a value here, boxing stores the underlying enum value
                // rather than a nullable.
                UpdateProperty(originParameter, "ObvobexHint", obvobexHint);
            }
        }

        private IEnumerable<ParameterInformation> FilterParameterWithChangeableAttributes(
            params ParameterInformation[] parameterInformation)
        {
            // A null ChangeAttributes counts as none, so only parameters with at least one entry
            // pass.
            return parameterInformation.Where(paramInfo => paramInfo.ChangeAttributes?.Any() == true);
        }

        /// <summary>
        /// A sets host contributes each parameter with its set's key; a generic host contributes
        /// all its parameters under one set name taken from its runtime type. A host that is both
        /// yields both groups, and one that is neither, or null, yields nothing.
        /// </summary>
        private IEnumerable<ParameterInformation> CollectModels(IParameterHostBaseModel parameterHostModel)
        {
            if (parameterHostModel is IParameterSetsHostModel parameterHost)
            {
                foreach (var parameterSetModel in parameterHost.ParameterSetsModel)
                {
                    foreach (var parameterModel in parameterSetModel)
                    {
                        yield return new ParameterInformation {Set = parameterSetModel.Key, Parameter = parameterModel};
                    }
                }
            }

            if (parameterHostModel is IGenericParameterHostModel genericParameterHost)
            {
                foreach (var parameterModel in genericParameterHost.Parameters)
                {
                    yield return new ParameterInformation
                    {
                        Set = parameterHostModel.GetType()
                            .GetParameterSetName(),
                        Parameter = parameterModel
                    };
                }
            }
        }

        /// <summary>
        /// Pairs a parameter with the set key it was collected under; Id, ChangeAttributes and
        /// ValueString read through to the parameter.
        /// </summary>
        private class ParameterInformation
        {
            public string Set { get; set; }
            public IParameterModel Parameter { get; set; }
            public string Id => Parameter?.Id;
            public IEnumerable<IParameterChangeAttributes> ChangeAttributes => Parameter?.ChangeAttributes;
            public string ValueString => Parameter?.ValueString;
        }
    }
}
