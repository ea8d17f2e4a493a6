namespace Selsatia.Sollemex.Core.Contracts.Parameter
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using log4net;

    using Selsatia.Sollemex.Core.Contracts.Package;
    using Selsatia.Sollemex.Universal.Logging;
    using Selsatia.Sollemex.Universal.Types;

    /// <summary>Provides a point of contact to get or create parameter models in a context with the help of given context information.</summary>
    public abstract class ParameterContextInvestigator : IParameterContextInvestigator
    {
        /// <summary>The log.</summary>
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(ParameterContextInvestigator));

        /// <summary>The function to create a dictionary key for a parameter filter.</summary>
        private static readonly
            Func<IParameterContextFilter, string> CreateKeyFromFilter = contextFilter =>
            $"{contextFilter.ParameterSet}:{contextFilter.ParameterKey}";

        /// <summary>The function to create a dictionary key for a set and a key.</summary>
        private static readonly
            Func<string, string, string> CreateKeyFromSetAndKey = (parameterSet, parameterKey) =>
            $"{parameterSet}:{parameterKey}";

        /// <summary>The parameter creators.</summary>
        private static readonly IDictionary<Type, Func<IParameterModelCreator, string, IParameterModel>>
            ParameterCreators =
                new[]
                    {
                        new 
                        {
                            // Maps each model interface to its creator call; the key order here is
                            // the order TryCreateParameter tests them in.
                            ParameterType = typeof(IParameterIntModel),
                            Creator = new Func<IParameterModelCreator, string, IParameterModel>(
                                (creator, key) => creator.CreateIntParameter(key, default))
                        },
                        new 
                        {
                            ParameterType = typeof(IParameterUIntModel),
                            Creator = new Func<IParameterModelCreator, string, IParameterModel>(
                                (creator, key) => creator.CreateUIntParameter(key, default))
                        },
                        new 
                        {
                            ParameterType = typeof(IParameterFloatModel),
                            Creator = new Func<IParameterModelCreator, string, IParameterModel>(
                                (creator, key) => creator.CreateFloatParameter(key, default))
                        },
                        new 
                        {
                            ParameterType = typeof(IParameterBoolModel),
                            Creator = new Func<IParameterModelCreator, string, IParameterModel>(
                                (creator, key) => creator.CreateBoolParameter(key, default))
                        },
                        new 
                        {
                            ParameterType = typeof(IParameterStringModel),
                            Creator = new Func<IParameterModelCreator, string, IParameterModel>(
                                (creator, key) => creator.CreateStringParameter(key, default))
                        },
                        new 
                        {
                            ParameterType = typeof(IParameterJsonArrayModel),
                            Creator = new Func<IParameterModelCreator, string, IParameterModel>(
                                (creator, key) => creator.CreateJsonArrayParameter(key, default))
                        }
                    }.ToDictionary(entry => entry.ParameterType, entry => entry.Creator);

        /// <summary>The filter dictionary.</summary>
        private readonly IDictionary<string, Func<IParameterHostBaseModel, IParameterModel>> parameterFilterDictionary =
            new Dictionary<string, Func<IParameterHostBaseModel, IParameterModel>>();

        /// <summary>The parameter usage evaluator.</summary>
        private readonly IParameterUsageEvaluator parameterUsageEvaluator;

        /// <summary>The parameter set model creator.</summary>
        private readonly IParameterSetModelCreator parameterSetModelCreator;

        /// <summary>The parameter model creator.</summary>
        private readonly IParameterModelCreator parameterModelCreator;

        /// <summary>A value indicating whether this instance can create a set.</summary>
        private readonly bool canCreateSet;

        /// <summary>Initializes a new instance of the <see cref="ParameterContextInvestigator">context info</see> class.
        /// </summary>
        /// <param name="parameterUsageEvaluator">The parameter usage evaluator.</param>
        /// <param name="parameterSetModelCreator">The parameter set model creator.</param>
        /// <param name="parameterModelCreator">The parameter model creator.</param>
        /// <param name="parameterFilters">The parameter contexts.</param>
        protected ParameterContextInvestigator(
            IParameterUsageEvaluator parameterUsageEvaluator,
            IParameterSetModelCreator parameterSetModelCreator,
            IParameterModelCreator parameterModelCreator,
            params IParameterContextFilter[] parameterFilters)
        {
            // The three collaborators are used on every lookup; the filters below are read only
            // once, here.
            this.parameterUsageEvaluator = parameterUsageEvaluator;
            this.parameterSetModelCreator = parameterSetModelCreator;
            this.parameterModelCreator = parameterModelCreator;

            foreach (var parameterFilter in parameterFilters)
            {
                // A single typed filter is enough to let this instance create missing sets for
                // every filter.
                this.canCreateSet |= parameterFilter.ParameterType != null;

                // The key is "set:key"; a null set gives ":key", so the string is never null.
                var key = CreateKeyFromFilter(parameterFilter);

                // When a set:key appears twice, the first filter wins and later ones are only
                // logged.
                if (key != null && !this.parameterFilterDictionary.ContainsKey(key))
                {
                    // The lambda captures the filter, so each lookup re-evaluates the host model
                    // freshly and nothing is cached.
                    this.parameterFilterDictionary.Add(key,
                        hostModel => this.EvaluateParameter(parameterFilter, hostModel));
                }
                else
                {
                    // The log does not say which of the duplicate filters was kept; it is always
                    // the first one.
                    Log.Debug($"Filter '{parameterFilter.ParameterSet}:{parameterFilter.ParameterKey}' is definied more than once.");
                }
            }
        }

        /// <summary>Evaluates the parameter.</summary>
        /// <typeparam name="TParameter">The type of the parameter.</typeparam>
        /// <param name="hostModel">The host model.</param>
        /// <param name="parameterSet">The parameter set.</param>
        /// <param name="parameterKey">The parameter key.</param>
        /// <returns>The parameter.</returns>
        protected TParameter EvaluateParameter<TParameter>(IParameterHostBaseModel hostModel, string parameterSet, string parameterKey)
            where TParameter : class, IParameterModel
        {
            // Built in the same "set:key" form as in the constructor, so lookups hit the
            // registered filters.
            var key = CreateKeyFromSetAndKey(parameterSet, parameterKey);

            if (key != null && this.parameterFilterDictionary.ContainsKey(key))
            {
                // Returns null both when the found or created parameter has another type and when
                // none exists.
                if (this.parameterFilterDictionary[key](hostModel) is TParameter parameter)
                {
                    return parameter;
                }
            }

            return null;
        }

        /// <summary>Searches for the specified parameter model and returns either the model or <c>null</c>,
        ///     if no parameter could be evaluated by the given filter and the information of the host model.</summary>
        /// <param name="hostModel">The host model.</param>
        /// <param name="contextFilter">The context filter.</param>
        /// <returns>The searched parameter or a new created one or <c>null</c>.</returns>
        private IParameterModel EvaluateParameter(IParameterContextFilter contextFilter, IParameterHostBaseModel hostModel)
        {
            // Either cast may be null; the evaluator receives null for the part the host does not
            // provide.
            var parameterSetsHost = hostModel as IParameterSetsHostModel;
            var genericParameterHostModel = hostModel as IGenericParameterHostModel;

            // The set name is derived from the host's runtime type and not from the filter.
            var parameterSetName = GenericParameterSetNames.GetParameterSetName(hostModel.GetType());

            // Materialised once so that the set check and the search below both use the same
            // snapshot.
            var evaluatedParameterUsages = this.parameterUsageEvaluator.EvaluateParameters(
                                               parameterSetsHost?.ParameterSetsModel,
                                               genericParameterHostModel?.Parameters,
                                               parameterSetName,
                                               true).ToArray();

            // The search runs only after the set has been ensured; the set check may add an empty
            // set to the host.
            if (this.EnsureParameterSetAvailable(contextFilter, parameterSetsHost, evaluatedParameterUsages)
                && this.TryFindParameter(evaluatedParameterUsages, contextFilter, out var foundParameter))
            {
                return foundParameter;
            }

            // Creation is tried whenever the search fails, even when ensuring the set failed.
            if (this.TryCreateParameter(contextFilter, parameterSetsHost, out var createdParameter))
            {
                return createdParameter;
            }

            // Null when the parameter was neither found nor created, for example when an untyped
            // filter finds nothing.
            return null;
        }

        /// <summary>The ensure parameter set available.</summary>
        /// <param name="contextFilter">The context filter.</param>
        /// <param name="parameterSetsHost">The parameter sets host model.</param>
        /// <param name="evaluatedParameterUsages">The group per parameter definitions.</param>
        /// <returns>The <see name="bool"/>.</returns>
        private bool EnsureParameterSetAvailable(
            IParameterContextFilter contextFilter,
            IParameterSetsHostModel parameterSetsHost,
            params IEvaluatedParameterUsage[] evaluatedParameterUsages)
        {
            // When the host has no set collection, the null-coalescing makes this count as
            // available; a host that is not an IParameterSetsHostModel counts as available too.
            if (evaluatedParameterUsages.Any(evaluatedParameterUsage => evaluatedParameterUsage.Set == contextFilter.ParameterSet)
                || (parameterSetsHost?.ParameterSetsModel?.ContainsKey(contextFilter.ParameterSet) ?? true))
            {
                return true;
            }

            if (this.canCreateSet)
            {
                // The new set starts empty; the parameter itself is added later by
                // TryCreateParameter.
                var set = this.parameterSetModelCreator.CreateParameterSet(contextFilter.ParameterSet, new IParameterModel[]{});

                if (set != null)
                {
                    // The set is added to the host model itself, so this lookup changes the host
                    // as a side effect.
                    parameterSetsHost.ParameterSetsModel.Add(new[] { set });
                    return true;
                }
            }

            return false;

        }

        /// <summary>Attempts to found the searching parameter within the evaluated filter collection.</summary>
        /// <param name="evaluatedParameterUsages">The evaluated parameter usages.</param>
        /// <param name="parameterFilter">The searching filter.</param>
        /// <param name="parameterModel">The founded parameter.</param>
        /// <returns>Indicates if a parameter was found or not.</returns>
        private bool TryFindParameter(
            IEvaluatedParameterUsage[] evaluatedParameterUsages,
            IParameterContextFilter parameterFilter,
            out IParameterModel parameterModel)
        {
            // Where never returns null, so the null check below always passes and the array may be
            // empty.
            var foundParameters = FindParameters(evaluatedParameterUsages, parameterFilter)?.ToArray();

            if (foundParameters != null)
            {

                // An active usage takes precedence over any unused one with the same set and key.
                var usedEvaluatedParameterUsage = foundParameters.FirstOrDefault(foundParameter => !foundParameter.IsUnused);
                if (usedEvaluatedParameterUsage != null)
                {
                    parameterModel = usedEvaluatedParameterUsage.Model;
                    return true;
                }

                // If no usage is active, the first unused one is returned, in the evaluator's
                // order.
                var unusedEvaluatedParameterUsage = foundParameters.FirstOrDefault();
                if (unusedEvaluatedParameterUsage != null)
                {
                    Log.Debug($"There is no active parameter '{parameterFilter.ParameterKey}' in parameter set '{parameterFilter.ParameterSet}'.\nBut there is at least one unused parameter with this conditions.\nUsing parameter with the is '{unusedEvaluatedParameterUsage.Model.Id}'.");
                    parameterModel = unusedEvaluatedParameterUsage.Model;
                    return true;
                }
            }

            parameterModel = null;
            return false;
        }

        /// <summary>Finds the corresponding evaluated parameters.</summary>
        /// <param name="evaluatedParameterUsages">The evalutated parameters.</param>
        /// <param name="parameterFilter">The parameter filter.</param>
        /// <returns>The <see cref="IEvaluatedParameterUsage"/> collection or <value>null</value>.</returns>
        private IEnumerable<IEvaluatedParameterUsage> FindParameters(
            IEvaluatedParameterUsage[] evaluatedParameterUsages,
            IParameterContextFilter parameterFilter)
        {
            // Matches set and key by exact, case-sensitive string equality.
            return evaluatedParameterUsages.Where(
                    evaluatedParameter => evaluatedParameter.Set == parameterFilter.ParameterSet
                                          && evaluatedParameter.Model.Key == parameterFilter.ParameterKey);
        }

        /// <summary>Attempts to create a parameter within the parameter set by the host model.</summary>
        /// <param name="contextFilter">The parameter filter.</param>
        /// <param name="parameterSetsHost">The parameter set host model.</param>
        /// <param name="createdParameter">The created parameter.</param>
        /// <returns>Indicates if a parameter was created or not.</returns>
        private bool TryCreateParameter(
            IParameterContextFilter contextFilter,
            IParameterSetsHostModel parameterSetsHost,
            out IParameterModel createdParameter)
        {
            // Untyped filters never create anything and return false without logging.
            if (contextFilter.ParameterType != null)
            {
                // The first matching creator type wins, so a base interface filter takes the first
                // entry that implements it.
                foreach (var parameterModelType in ParameterCreators.Keys)
                {
                    // Once a type matches, the method returns from inside this loop, whether or
                    // not creation succeeded.
                    if (this.IsParameterOfType(parameterModelType, contextFilter.ParameterType))
                    {
                        var parameterSets = parameterSetsHost?.ParameterSetsModel;
                        if (parameterSets != null)
                        {
                            // Indexes the set collection by name; the null check below covers a
                            // set that this lookup returns as null.
                            var parameterSet = parameterSets[contextFilter.ParameterSet];
                            // An existing key is never replaced, so creation fails when the key is
                            // already there.
                            if (parameterSet != null && !parameterSet.ContainsKey(contextFilter.ParameterKey))
                            {
                                if (ParameterCreators[parameterModelType](
                                        this.parameterModelCreator, contextFilter.ParameterKey) is IParameterModel parameterModel)
                                {
                                    createdParameter = parameterModel;
                                    // The new parameter is added to the host's set, so the next
                                    // lookup finds it instead of creating it again.
                                    parameterSet.Add(createdParameter);
                                    return true;
                                }
                            }
                        }

                        Log.Debug($"Could not create parameter of type '{contextFilter.ParameterType.Name}'.");
                        createdParameter = null;
                        return false;
                    }
                }

                // Reached only when no creator type matches the filter type.
                Log.Debug($"Could not create parameter of type '{contextFilter.ParameterType.Name}'.");
            }

            createdParameter = null;
            return false;
        }

        /// <summary>Determines whether a type is of a certain type.</summary>
        /// <param name="creatorType">Type of the creator.</param>
        /// <param name="parameterType">Type of the parameter.</param>
        /// <returns>The <see name="bool"/>.</returns>
        private bool IsParameterOfType(Type creatorType, Type parameterType)
        {
            // True for an exact interface match or when the creator interface derives from the
            // filter type, so IParameterModel matches the first entry.
            return parameterType.IsInterface && creatorType == parameterType || parameterType.IsAssignableFrom(creatorType);
        }
    }
}
