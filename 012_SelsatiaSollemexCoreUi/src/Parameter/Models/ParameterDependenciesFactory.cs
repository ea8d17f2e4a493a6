/*
 * Turns parameter names and condition strings into ParameterDependency pairs, and joins
 * dependencies back into semicolon-separated strings. The public string overloads go to a private
 * overload that splits on ';' and then hands the arrays to the private sequence overload, which
 * pairs entries by index. The public sequence overloads go straight to that pairing step. When a
 * counter is given, each parameter name is first passed through the injected package variable
 * resolver. GetParameter and GetConditions do the reverse, joining one property of each dependency
 * with ';'.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Universal.Logging;
using log4net;

namespace Selsatia.Sollemex.Core.Ui.Parameter.Models
{
    public class ParameterDependenciesFactory : IParameterDependenciesFactory
    {
        public ParameterDependenciesFactory(IPackageVariableResolver packageVariableResolver)
        {
            this.packageVariableResolver = packageVariableResolver;
        }

        public IEnumerable<IParameterDependency> Create(string dependencyParameter, string dependencyConditions)
        {
            // Passing null as the counter keeps parameter names as given, with no resolver call.
            return Create(dependencyParameter, dependencyConditions, null);
        }

        public IEnumerable<IParameterDependency> Create(string dependencyParameter, string dependencyConditions, int counter)
        {
            return Create(dependencyParameter, dependencyConditions, (int?)counter);
        }

        public IEnumerable<IParameterDependency> Create(IEnumerable<string> dependencyParameter, IEnumerable<string> dependencyConditions)
        {
            return Create(dependencyParameter, dependencyConditions, null);
        }

        public IEnumerable<IParameterDependency> Create(IEnumerable<string> dependencyParameter, IEnumerable<string> dependencyConditions, int counter)
        {
            return Create(dependencyParameter, dependencyConditions, (int?)counter);
        }

        public string GetParameter(IEnumerable<IParameterDependency> dependencies)
        {
            // Every element must implement IPackageParameterDependency; ParameterDependency does,
            // and any other type makes this cast throw.
            return GetValues(dependencies, dependency => ((IPackageParameterDependency)dependency).Parameter);
        }

        public string GetConditions(IEnumerable<IParameterDependency> dependencies)
        {
            return GetValues(dependencies, dependency => ((IPackageParameterDependency)dependency).Condition);
        }

        private IEnumerable<IParameterDependency> Create(string dependencyParameter, string dependencyConditions, int? counter)
        {
            var splitChar = new[] { ';' };

            // Null or whitespace-only input gives no entries; RemoveEmptyEntries drops empty
            // pieces, so "a;;b" gives ["a","b"], but a whitespace-only piece such as " " in "a;
            // ;b" is kept.
            var dependencies = string.IsNullOrWhiteSpace(dependencyParameter)
                ? new string[0]
                : dependencyParameter.Split(splitChar, StringSplitOptions.RemoveEmptyEntries);

            var conditions = string.IsNullOrWhiteSpace(dependencyConditions)
                ? new string[0]
                : dependencyConditions.Split(splitChar, StringSplitOptions.RemoveEmptyEntries);

            // A count mismatch is only logged, not rejected; the pairing below runs over the
            // shorter list.
            if (dependencies.Length != conditions.Length)
            {
                Log.Warn($"conditions and parameter number are not matching: parameter {dependencyParameter} / conditions {dependencyConditions}.");
            }

            // The split arrays go through the same index pairing as the sequence overloads, so
            // both input forms behave alike.
            return Create(dependencies, conditions, counter);
        }

        private IEnumerable<IParameterDependency> Create(IEnumerable<string> dependencyParameter, IEnumerable<string> dependencyConditions, int? counter)
        {
            // A null sequence counts as empty, so a null on either side yields an empty result
            // instead of an exception.
            var dependencies = (dependencyParameter?.ToArray()) ?? new string[0];
            var conditions = (dependencyConditions?.ToArray()) ?? new string[0];
            // Loops to the shorter length; entries of the longer list without a partner are
            // skipped.
            var max = dependencies.Length <= conditions.Length
                ? dependencies.Length
                : conditions.Length;

            IList<IParameterDependency> result = new List<IParameterDependency>();

            for (var i = 0; i < max; i++)
            {
                // With a counter of 2, entry "X" becomes packageVariableResolver.GetTextValue("X",
                // 2, 1) while its condition is kept unchanged; without a counter "X" is stored as
                // is.
                result.Add(counter == null
                    ? new ParameterDependency(dependencies[i], conditions[i])
                    : new ParameterDependency(packageVariableResolver.GetTextValue(dependencies[i], counter.Value, 1), conditions[i]));
            }

            return result;
        }

        private string GetValues(IEnumerable<IParameterDependency> dependencies, Func<IParameterDependency, string> property)
        {
            // Materialised once so the emptiness check and the join do not enumerate the source
            // twice.
            var dependenciesArray = dependencies.ToArray();

            // Aggregate without a seed throws on an empty sequence, so the empty case returns ""
            // here first.
            if (!dependenciesArray.Any())
            {
                return string.Empty;
            }

            // Joins in order, so parameters "A","B","C" give "A;B;C" and a single dependency gives
            // its value with no separator; this matches the ';' splitting in Create.
            return dependenciesArray.Select(property).Aggregate((val1, val2) => $"{val1};{val2}");
        }

        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(ParameterDependenciesFactory));

        /// <summary>
        /// Used only when a counter is supplied, to resolve each parameter name before it is
        /// stored.
        /// </summary>
        private readonly IPackageVariableResolver packageVariableResolver;
    }
}
