/*
 * Decides for every parameter, from all parameter sets plus the generic parameters, whether it is
 * unused by evaluating the dependency conditions attached to it. Each parameter is wrapped in an
 * EvaluatedParameterUsage entry, and each entry's dependencies are looked up first in its own set
 * and otherwise through a Set:Id reference. A found dependency is evaluated recursively, its value
 * is matched against the condition pattern, and the outcome is folded into the entry's IsUnused
 * flag with AND or OR according to conjunction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Logging;


namespace Selsatia.Sollemex.Core.Ui.Parameter.Models
{
    public class ParameterUsageEvaluator : IParameterUsageEvaluator
    {
        private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(typeof(ParameterUsageEvaluator));

        private const char ParameterSetSeparator = ':';
        /// <summary>
        /// Dependencies on string models match their condition case-sensitively; all other models
        /// are matched ignoring case.
        /// </summary>
        private static readonly Predicate<IParameterModel>[] KeepCase = { model => model is IParameterStringModel };


        public IEnumerable<IEvaluatedParameterUsage> EvaluateParameters(IParameterSetsModel parameterSets, IGenericParameterModelBaseList genericParameters, string genericParameterSet, bool conjunction = true)
        {
            return CollectAndEvaluateParameters(parameterSets, genericParameters, genericParameterSet, conjunction).ToArray();
        }


        private IEnumerable<IEvaluatedParameterUsage> CollectParameterSetsParameters(IParameterSetsModel parameterSetsModel, bool conjunction = true)
        {
            return parameterSetsModel?.SelectMany(paramSet => paramSet.Select(parameter => (IEvaluatedParameterUsage) new EvaluatedParameterUsage
            {
                Model = parameter,
                Set = paramSet.Key,
                IsUnused = conjunction,
            })) ?? Array.Empty<IEvaluatedParameterUsage>();
        }

        private IEnumerable<IEvaluatedParameterUsage> CollectGenericParameters(string genericParameterSet, IEnumerable<IGenericParameterModel> genericParameters, bool conjunction = true)
        {
            // Generic entries carry the generic set name and IsGeneric, which keeps them apart
            // from an ordinary set of the same name in the local lookup.
            return genericParameters?.SelectWhere(parameter => (IEvaluatedParameterUsage)new EvaluatedParameterUsage
            {
                Model = parameter,
                Set = genericParameterSet,
                IsGeneric = true,
                IsUnused = conjunction,
            }, parameter => parameter != null) ?? Array.Empty<IEvaluatedParameterUsage>();
        }

        private IEvaluatedParameterUsage[] CollectAndEvaluateParameters(IParameterSetsModel parameterSetsModel, IEnumerable<IGenericParameterModel> genericParameters, string genericParameterSet, bool conjunction = true)
        {
            // Each entry starts with IsUnused equal to conjunction: true under AND, which can only
            // clear it, and false under OR, which can only set it.
            var allParametersContent = CollectParameterSetsParameters(parameterSetsModel, conjunction).Concat(CollectGenericParameters(genericParameterSet, genericParameters, conjunction)).ToArray();
            foreach (var parameterContent in allParametersContent)
                EvaluateUsageHierarchical(parameterContent, allParametersContent, genericParameterSet, conjunction);

            return allParametersContent;
        }

        /// <summary>
        /// Entries that persist or have no dependencies are marked used. Example: an entry with one
        /// met and one unmet dependency ends up used under conjunction true (true AND false AND
        /// true gives false) but unused under conjunction false.
        /// </summary>
        private void EvaluateUsageHierarchical(IEvaluatedParameterUsage parameterContent, IEvaluatedParameterUsage[] parametersContent, string genericParameterSet, bool conjunction = true, HashSet<IEvaluatedParameterUsage> hierarchy = null)
        {
            if (parameterContent.Persist == false && parameterContent.Dependencies?.Any() == true)
            {
                foreach (var dependency in parameterContent.Dependencies)
                {
                    // Nothing is ever removed from the hierarchy, so finding the current entry in
                    // it means the chain has come back to it, and this entry's evaluation stops
                    // without changing its flag.
                    if (hierarchy?.Contains(parameterContent) == true)
                    {
                        Log.Error($"'{parameterContent.Id}' is used recursively.");
                        return;
                    }

                    // This lookup uses the dependency reference verbatim as an id within the
                    // entry's own set and genericity, so a qualified Set:Id reference matches here
                    // only if some id there is literally that text.
                    var filteredContent = FilterLocalParameters(parameterContent, parametersContent).ToArray();
                    if (TryEvaluateUsageDependency(dependency.Parameter, dependency.Condition, parameterContent, filteredContent, parametersContent, genericParameterSet, conjunction, hierarchy) == false)
                    {
                        if (TryGetParameterSetAndId(dependency, genericParameterSet, out var parameterSet, out var parameterId) == false)
                        {
                            Log.Error($"Could not find the parameter set id or parameter id '{parameterContent.Id}' ({dependency.Parameter}).");
                            continue;
                        }

                        var environmentFilteredContent = FilterEnvironmentalParameters(parameterSet, parametersContent)?.ToArray();
                        if (environmentFilteredContent != null && TryEvaluateUsageDependency(parameterId, dependency.Condition, parameterContent, environmentFilteredContent, parametersContent, genericParameterSet, conjunction, hierarchy) == false)
                            Log.Error($"Could not find any dependency parameters for '{parameterContent.Id}'.");

                        // After a fallback lookup evaluation goes on with the next dependency.
                        continue;
                    }
                }
            }
            else
                UpdateParameterUsage(parameterContent, unused: false);
        }

        private bool TryGetParameterSetAndId(IParameterDependency dependency, string genericParameterSet, out string parameterSet, out string parameterId)
        {
            var splittedParameters = dependency.Parameter.Split(new[] { ParameterSetSeparator })?.ToArray();
            // Only a reference containing the separator names a set; otherwise the generic set
            // name is used. Example: Motor:Speed gives set Motor and id Speed, while Speed alone
            // gives the generic set and id Speed.
            parameterSet = (splittedParameters?.Length >= 2 ? splittedParameters.FirstOrDefault() : null) ?? genericParameterSet;

            var definition = string.Format("{0}{1}", parameterSet, ParameterSetSeparator);
            // Only the first separator splits, so a:b:c gives set a and id b:c.
            parameterId = dependency.Parameter.StartsWith(definition) && dependency.Parameter.Length > definition.Length ? dependency.Parameter.Substring(definition.Length) : dependency.Parameter;

            // An empty set name, as in :Speed, makes the lookup fail.
            return parameterSet.Length > 0 && parameterId.Length > 0;
        }

        private IEnumerable<IEvaluatedParameterUsage> FilterLocalParameters(IEvaluatedParameterUsage parameterContent, IEnumerable<IEvaluatedParameterUsage> parametersContent)
        {
            return parametersContent.Where(parameter => parameter.Set == parameterContent.Set && parameter.IsGeneric == parameterContent.IsGeneric);
        }

        private IEnumerable<IEvaluatedParameterUsage> FilterEnvironmentalParameters(string parameterSet, IEnumerable<IEvaluatedParameterUsage> parametersContent)
        {
            return parametersContent.Where(parameter => parameter.Set == parameterSet);
        }

        private bool TryEvaluateUsageDependency(string parameterId, string parameterValue, IEvaluatedParameterUsage parameterContent, IEvaluatedParameterUsage[] filteredContent, IEvaluatedParameterUsage[] parametersContent, string genericParameterSet, bool conjunction = true, HashSet<IEvaluatedParameterUsage> hierarchy = null)
        {
            var dependencyParameterContent = filteredContent.FirstOrDefault(param => param.Id.Equals(parameterId, StringComparison.Ordinal));
            if (dependencyParameterContent != null)
            {
                // A new hierarchy is made only when none was passed and is not handed back, so
                // each dependency of a top-level entry starts its own chain.
                hierarchy = hierarchy ?? new HashSet<IEvaluatedParameterUsage>();
                hierarchy.Add(parameterContent);

                EvaluateUsageHierarchical(dependencyParameterContent, parametersContent, genericParameterSet, conjunction, hierarchy);
                // The dependency's own state counts only if it is in the hierarchy: either one of
                // its own dependencies was found in the recursive call above, or it is already an
                // ancestor in a cycle.
                var isDependencyUnused = hierarchy.Contains(dependencyParameterContent) && dependencyParameterContent.IsUnused;

                var caseInsensitive = KeepCase.Any(keepCase => keepCase(dependencyParameterContent.Model)) ? 0 : RegexOptions.IgnoreCase;
                // The condition is a regular expression searched anywhere in the dependency's
                // value string, and no match counts as unused. Example: ^on$ against the value ON
                // matches for a non-string model but not for a string model.
                var validationPasses = !Regex.IsMatch(dependencyParameterContent.ValueString, parameterValue, caseInsensitive);

                var unused = isDependencyUnused || validationPasses;
                UpdateParameterUsage(parameterContent, unused, conjunction);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Under conjunction the flag stays true only while every folded result is unused;
        /// otherwise one unused result sets it for good. Entries of any other type keep their flag
        /// and are only logged.
        /// </summary>
        private void UpdateParameterUsage(IEvaluatedParameterUsage parameterContent, bool unused, bool conjunction = true)
        {
            if (parameterContent is EvaluatedParameterUsage evaluatedParameter)
            {
                if (conjunction)
                    evaluatedParameter.IsUnused &= unused;
                else
                    evaluatedParameter.IsUnused |= unused;
            }
            else
                Log.Error($"Unable to evaluate parameter '{parameterContent.Model.Id}' ({parameterContent.GetType().Name}).");
        }
    }
}
