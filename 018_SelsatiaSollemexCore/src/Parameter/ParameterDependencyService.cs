/*
 * Resolves which parameters of a host a set of package dependencies point at, and decides whether
 * the dependency conditions of a host or a channel hold. Parameter lookups merge the host's named
 * parameter sets with its generic parameters into one map keyed by set name, taking the generic
 * set's name from the host's runtime type. A dependency then matches a parameter either by bare id
 * or by a set and parameter id pair. Condition checks go through evaluated parameter usages
 * instead, testing each matched value against the dependency's condition as a regular expression.
 * The class holds no state beyond its injected collaborators and a logger.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using log4net;
using Selsatia.Sollemex.Universal.Logging;

namespace Selsatia.Sollemex.Core.Parameter
{
	public class ParameterDependencyService : IParameterDependencyService
	{
		private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(ParameterDependencyService));
		private readonly IParameterUsageEvaluator parameterUsageEvaluator;
		private readonly IParameterAttributeDependencyEvaluator parameterAttributeDependencyEvaluator;
		private readonly IParameterCompareOptionProvider parameterCompareOptionProvider;
		private readonly IParameterDependencyEvaluator parameterDependencyEvaluator;

		public ParameterDependencyService(
			IParameterUsageEvaluator parameterUsageEvaluator,
			IParameterAttributeDependencyEvaluator parameterAttributeDependencyEvaluator,
			IParameterCompareOptionProvider parameterCompareOptionProvider,
			IParameterDependencyEvaluator parameterDependencyEvaluator)
		{
			this.parameterUsageEvaluator = parameterUsageEvaluator;
			this.parameterAttributeDependencyEvaluator = parameterAttributeDependencyEvaluator;
			this.parameterCompareOptionProvider = parameterCompareOptionProvider;
			this.parameterDependencyEvaluator = parameterDependencyEvaluator;
		}

		/// <summary>
		/// Returns the parameters the given dependencies refer to plus, transitively, the
		/// parameters referred to by those parameters' own dependencies; the traversal starts with
		/// no visited set.
		/// </summary>
		public IEnumerable<IParameterModel> FilterDependingParameters(IParameterHostBaseModel parameterHost, params IPackageParameterDependency[] dependencies) =>
			FilterDependingParametersRecursive(parameterHost, dependencies: dependencies);

		/// <summary>
		/// A channel without dependencies passes at once; otherwise the host's evaluated usages
		/// decide the result.
		/// </summary>
		public bool CheckHostCondition(IParameterHostBaseModel parameterHost, IChannelSimpleModel channel) =>
			!channel.Dependencies.Any() || EvaluateDependencies(parameterHost, channel.Dependencies.Cast<IPackageParameterDependency>().ToArray());

		public bool CheckHostCondition(IParameterHostBaseModel parameterHost, IEnumerable<IPackageParameterDependency> dependencies)
		{
			// Materialized once so the emptiness test and the evaluation read the same sequence a
			// single time.
			var dependenciesArray = dependencies.ToArray();
			return !dependenciesArray.Any() || EvaluateDependencies(parameterHost, dependenciesArray);
		}

		/// <summary>
		/// True only when the given parameter is among those reached from the channel's
		/// dependencies and the channel's conditions hold on the host; Contains compares with the
		/// parameter's Equals.
		/// </summary>
		public bool CheckChannelCondition<TParameter>(
			IParameterHostBaseModel parameterHost,
			TParameter parameter,
			IChannelSimpleModel channel)
			where TParameter : IParameterModel =>
			FilterDependingParameters(
				parameterHost,
				channel.Dependencies?.Cast<IPackageParameterDependency>().ToArray()
			)?.ToArray().Contains(parameter) == true &&
			CheckHostCondition(parameterHost, channel);

		public void UpdateParameterDependencies(IParameterHostBaseModel parameterHost, IParameterModel parameter) =>
			parameterAttributeDependencyEvaluator.VerifyUpdateAttributes(parameterHost, parameter);

		/// <summary>
		/// With no dependencies, the host's parameters are not even collected; Distinct drops a
		/// parameter hit by several dependencies.
		/// </summary>
		private IEnumerable<IParameterModel> FilterHostsParameters(IParameterHostBaseModel parameterHost, params IPackageParameterDependency[] dependencies) =>
			dependencies.Any()
				? FilterParameters(SelectParameters(parameterHost), dependencies).Distinct().ToArray()
				: Array.Empty<IParameterModel>();

		private IEnumerable<IParameterModel> FilterParameters(IDictionary<string, IParameterModel[]> parameterSets, params IPackageParameterDependency[] dependencies)
		{
			// Yields lazily, so without the caller's Distinct a parameter would be returned once
			// per dependency that hits it.
			foreach (var dependency in dependencies)
			{
				// This is true if the dependency has a chance to match the parameter in the current set.
				var couldMatchInCorrectSet = parameterDependencyEvaluator.TryGetDependencyIdentifiers(
					dependency,
					out var setId,
					out var parameterId);

				foreach (var entry in parameterSets)
				{
					foreach (var parameter in entry.Value)
					{
						// A dependency whose Parameter equals a parameter's Id matches that
						// parameter in every set it appears in; the set-qualified form matches
						// only inside the set whose key equals setId.
						if (
							dependency.Parameter.Equals(parameter.Id) ||
							couldMatchInCorrectSet && setId.Equals(entry.Key) && parameterId.Equals(parameter.Id))
						{
							yield return parameter;
						}
					}
				}
			}
		}

		private IDictionary<string, IParameterModel[]> SelectParameters(IParameterHostBaseModel parameterHost)
		{
			// Sets from a set host are added first, then the generic host's parameters; if both
			// use the same key, the generic parameters are appended to that entry.
			var mergedParameterSets = new Dictionary<string, ICollection<IParameterModel>>();

			if (parameterHost is IParameterSetsHostModel parameterSetsHost)
			{
				AddParameters(mergedParameterSets, SelectParameterSets(parameterSetsHost).ToArray());
			}

			if (parameterHost is IGenericParameterHostModel genericParameterHost)
			{
				AddParameters(mergedParameterSets, SelectGenericParameter(genericParameterHost).ToArray());
			}

			return mergedParameterSets.ToDictionary(entry => entry.Key, entry => entry.Value.ToArray());
		}

		private void AddParameters(IDictionary<string, ICollection<IParameterModel>> parameters,
			params KeyValuePair<string, IParameterModel[]>[] entries)
		{
			foreach (var entry in entries)
			{
				// Contains compares with Equals, so a parameter already in the entry is not added
				// twice; a new key copies the array into a fresh list that later entries can
				// extend.
				if (parameters.ContainsKey(entry.Key))
				{
					foreach (var parameter in entry.Value)
					{
						if (!parameters[entry.Key].Contains(parameter))
						{
							parameters[entry.Key].Add(parameter);
						}
					}
				}
				else
				{
					parameters.Add(entry.Key, new List<IParameterModel>(entry.Value));
				}
			}
		}

		private IEnumerable<KeyValuePair<string, IParameterModel[]>> SelectParameterSets(IParameterSetsHostModel parameterSetsHost)
		{
			// A null set collection yields no entries instead of failing.
			var parameterSetsArray = parameterSetsHost.ParameterSetsModel?.ToArray() ?? Array.Empty<IParameterSetModel>();
			foreach (var parameterSet in parameterSetsArray)
			{
				yield return new KeyValuePair<string, IParameterModel[]>(parameterSet.Key, parameterSet.ToArray());
			}
		}

		private IEnumerable<KeyValuePair<string, IParameterModel[]>> SelectGenericParameter(
			IGenericParameterHostModel genericParameterHost)
		{
			// Without a set name for the runtime type, the generic parameters take no part in
			// matching and only a debug message is written.
			var parameterSetId = GenericParameterSetNames.GetParameterSetName(genericParameterHost.GetType());
			if (parameterSetId != null)
			{
				yield return new KeyValuePair<string, IParameterModel[]>(
					parameterSetId,
					genericParameterHost.Parameters.Cast<IParameterModel>().ToArray()
				);
			}
			else
			{
				Log.Debug($"Could not get parameter set key for '{genericParameterHost.GetType().FullName}'.");
			}
		}

		private bool EvaluateDependencies(IParameterHostBaseModel parameterHost, params IPackageParameterDependency[] dependencies)
		{
			// Either host shape may be missing; the usage evaluator then receives null for that
			// part.
			var genericParameterHost = parameterHost as IGenericParameterHostModel;
			var genericParameters = genericParameterHost?.Parameters;
			var genericParameterSetId = genericParameterHost != null
				? GenericParameterSetNames.GetParameterSetName(genericParameterHost.GetType())
				: null;
			var parameterSetModel = (parameterHost as IParameterSetsHostModel)?.ParameterSetsModel;
			var parameterUsages = parameterUsageEvaluator.EvaluateParameters(
				parameterSetModel, genericParameters, genericParameterSetId, true).ToArray();

			var matchingParameters = FilterMatchingParameters(dependencies, parameterUsages).ToArray();

			// With no usages at all the result is false; otherwise it starts true and each matched
			// dependency with a condition can only lower it, while dependencies that match no
			// usage are ignored.
			var logicalResult = parameterUsages.Any();

			foreach (var matchingParameter in matchingParameters)
			{
				var parameterUsage = matchingParameter.Item2;
				if (parameterUsage == null) continue;

				var parameter = parameterUsage.Model;
				if (parameter == null) continue;

				var condition = matchingParameter.Item1.Condition;
				if (condition == null) continue;

				var regexOptions = parameterCompareOptionProvider.GetOptions(parameter);
				// Example: the condition '^\d+$' on a used parameter with value '42' keeps the
				// result true; the value 'fast', a null value, or an unused parameter makes it
				// false. Regex options come per parameter from the compare option provider.
				logicalResult &= !parameterUsage.IsUnused && parameter.ValueString != null &&
				                 Regex.IsMatch(parameter.ValueString, condition, regexOptions);
			}

			return logicalResult;
		}

		/// <summary>
		/// Distinct relies on Tuple's item-wise equality, so a pair found both by bare id and by
		/// set-qualified id appears once.
		/// </summary>
		private IEnumerable<Tuple<IPackageParameterDependency, IEvaluatedParameterUsage>> FilterMatchingParameters(
			IPackageParameterDependency[] dependencies, IEvaluatedParameterUsage[] parameterUsages) =>
			FilterMatchingDirectParameters(dependencies, parameterUsages)
				.Concat(FilterMatchingSetParameters(dependencies, parameterUsages))
				.Distinct();

		private IEnumerable<Tuple<IPackageParameterDependency, IEvaluatedParameterUsage>> FilterMatchingDirectParameters(
			IPackageParameterDependency[] dependencies, IEvaluatedParameterUsage[] parameterUsages)
		{
			foreach (var dependency in dependencies)
			{
				foreach (var parameterUsage in parameterUsages)
				{
					if (parameterUsage.Id == dependency.Parameter)
					{
						yield return new Tuple<IPackageParameterDependency, IEvaluatedParameterUsage>(dependency, parameterUsage);
					}
				}
			}
		}

		private IEnumerable<Tuple<IPackageParameterDependency, IEvaluatedParameterUsage>> FilterMatchingSetParameters(
			IPackageParameterDependency[] dependencies, IEvaluatedParameterUsage[] parameterUsages)
		{
			foreach (var dependency in dependencies)
			{
				// The set id is the text before the first colon and the parameter id is everything
				// after it, so 'Main:A:B' gives the set 'Main' and the id 'A:B'; an identifier
				// without a colon yields one part and is skipped here.
				var identifierParts = dependency.Parameter.Split(':');
				if (identifierParts?.Length >= 2) // We need at least 2 identifier parts.
				{
					var parameterSetId = identifierParts[0];
					if (parameterSetId != null)
					{
						var parameterId = dependency.Parameter.Substring(identifierParts[0].Length + 1);
						if (parameterId != null)
						{
							foreach (var parameterUsage in parameterUsages)
							{
								if (parameterUsage.Set == parameterSetId && parameterUsage.Id == parameterId)
								{
									yield return new Tuple<IPackageParameterDependency, IEvaluatedParameterUsage>(
										dependency,
										parameterUsage);
								}
							}
						}
					}
				}
			}
		}

		private IEnumerable<IParameterModel> FilterDependingParametersRecursive(
			IParameterHostBaseModel parameterHost,
			HashSet<IParameterModel> hierarchy = null,
			params IPackageParameterDependency[] dependencies)
		{
			var directParameters = FilterHostsParameters(parameterHost, dependencies)?.ToArray();
			if (directParameters == null) yield break;

			// The visited set is shared by the whole traversal, so each parameter is returned
			// once, and parameters that depend on each other in a cycle end the recursion instead
			// of looping.
			hierarchy = hierarchy ?? new HashSet<IParameterModel>();
			foreach (var directParameter in directParameters)
			{
				if (!hierarchy.Add(directParameter)) continue;

				// Depth first: a parameter is yielded before the parameters its own dependencies
				// reach, and the nested call searches the same host again.
				yield return directParameter;

				var dependingParameters = FilterDependingParametersRecursive(
					parameterHost,
					hierarchy,
					directParameter.Dependencies.OfType<IPackageParameterDependency>().ToArray())?.ToArray();
				if (dependingParameters == null) continue;

				foreach (var dependingParameter in dependingParameters)
				{
					yield return dependingParameter;
				}
			}
		}
	}
}
