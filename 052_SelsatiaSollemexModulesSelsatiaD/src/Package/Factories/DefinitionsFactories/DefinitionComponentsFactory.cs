using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Logging;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Factories.DefinitionsFactories
{
    // Interfaces
    using IIComponentParameterFactory = IComponentParameterFactory;
    using IMethodComponentDefinitionFactory = IDefinitionsSubFactory<IComponentDefinition, RawDefinitionsModel.Component>;
    using IMethodIDefinitionChannelDataPointTemplatesFactory = IDefinitionChannelDataPointTemplatesFactory;
    using IMethodIDefinitionSlotsFactory   = IDefinitionSlotsFactory;

    /// <summary>
    /// Describes how a component definitions must be created.
    /// </summary>
    public class DefinitionComponentsFactory : IMethodComponentDefinitionFactory
    {
        #region Inner type definitions

        /// <summary>
        /// Pairs a definition with a flag that records whether its sub-components were already
        /// resolved in the second pass.
        /// </summary>
        private class UpdateObject<TObject> where TObject: class
        {
            public TObject Object { get; set; }
            public bool Updated { get; set; }
        }

        #endregion

        #region Fields

        /// <summary>
        /// The <see cref="ILog"/> instance.
        /// </summary>
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(DefinitionComponentsFactory));

        /// <summary>
        /// The array of parameter set validations.
        /// </summary>
        private static readonly Func<IRawParameterSet, bool>[] ParameterSetValidations =
        {
            ValidatePackageParameterSet(parameterSet => !string.IsNullOrEmpty(parameterSet.Key), parameterSet => $"Parameter ignored because of a missing name."),
            ValidatePackageParameterSet(parameterSet => parameterSet.Parameters.Any(), parameterSet => $"Parameter {parameterSet.Key} ignored because the set must contain at least one parameter."),
            ValidatePackageParameterSet(parameterSet => parameterSet.Parameters.All(parameter => !string.IsNullOrEmpty(parameter.Id)), parameterSet => $"The parameter set with name = {parameterSet.Key} was ignored because one parameter has no Id."),
            ValidatePackageParameterSet(parameterSet => parameterSet.Parameters.All(parameter => !string.IsNullOrEmpty(parameter.Key)), parameterSet => $"The parameter set with name = {parameterSet.Key} was ignored because one parameter has no Key.")
        };

        /// <summary>
        /// Finds a matching channel template for a specific component channel.
        /// </summary>
        /// <param name="channel">The <see cref="RawDefinitionsModel.ComponentChannel"/>, that must be searched.</param>
        /// <param name="channelTemplates">The enumeration of <see cref="IChannelTemplateDefinition"/>s.</param>
        /// <returns>The <see cref="string"/> that represents the type URN if there was a fitting channel template or <c>null</c>.</returns>
        private static readonly Func<RawDefinitionsModel.ComponentChannel, IDictionary<string, IChannelTemplateDefinition>, string> FindMatchingComponentChannelTemplate = (channel, channelTemplates) => string.IsNullOrEmpty(channel.FromTemplate) || !channelTemplates.ContainsKey(channel.FromTemplate) ? null : channelTemplates[channel.FromTemplate]?.Urn;

        /// <summary>
        /// The enumerations of validations, that must be qualified.
        /// </summary>
        private static readonly IEnumerable<Func<IEnumerable<object>, bool>> ArgumentValidations = new Func<IEnumerable<object>, bool>[]
        {
            ValidateArguments(args => args.Count(arg => arg is IDictionary<string, IChannelDefinition>) == 1, "The Components could not be evaluated because of there are no channels collection given."),
            ValidateArguments(args => args.Count(arg => arg is IDictionary<string, IChannelTemplateDefinition>) == 1, "The Components could not be evaluated because of there are no channel template collection given.")
        };

        /// <summary>
        /// Evaluated in order and stopped at the first failure, so only the first failing rule is
        /// logged. The URN check must come first, because the second rule calls Equals on Urn.
        /// </summary>
        private static readonly IEnumerable<Func<IDictionary<string, IChannelTemplateDefinition>, RawDefinitionsModel.Component, bool>> ComponentValidations = new Func<IDictionary<string, IChannelTemplateDefinition>, RawDefinitionsModel.Component, bool>[]
        {
            ValidateComponentDefinition((channelTemplates, component) => !string.IsNullOrWhiteSpace(component.Urn), component => $"The Component with name = {component.Name} was ignored because the URN was missing."),
            ValidateComponentDefinition((channelTemplates, component) => !component.Urn.Equals(component.BaseTypeUrn), component => $"The Component with name = {component.Name} was ignored because the URN was the same as the BaseTypeURN."),
            ValidateComponentDefinition((channelTemplates, component) => component.Channels.All(ch => ch.TypeUrn != null || FindMatchingComponentChannelTemplate(ch, channelTemplates) != null), component => $"The Component with name = {component.Name} was ignored because one ore more Channel type URN(s) are missing."),
            ValidateComponentDefinition((channelTemplates, component) => component.Parameter.All(param => param.Id != null), component => $"The Component with name = {component.Name} was ignored because one ore more parameter ID(s) are missing."),
            ValidateComponentDefinition((channelTemplates, component) => component.ChannelRefs.All(cr => cr.ReferenceTypeUrn != null), component => $"The Component with name = {component.Name} was ignored because one ore more ChannelRef reference URN(s) are missing."),
            ValidateComponentDefinition((channelTemplates, component) => component.SubComponents.All(sc => sc.Urn != null), component => $"The Component with name = {component.Name} was ignored because one ore more SubComponent URN(s) are missing.")
        };

        /// <summary>
        /// The array of parameter validations.
        /// </summary>
        private static readonly Func<IPackageParameterModelBase, bool>[] ParameterValidations =
        {
            ValidatePackageParameter(parameter => !string.IsNullOrEmpty(parameter.Id), parameter => $"Parameter {parameter.Key} ignored because of a missing id."),
            ValidatePackageParameter(parameter => !string.IsNullOrEmpty(parameter.Key), parameter => $"Parameter {parameter.Id} ignored because of a missing key.")
        };

        /// <summary>
        /// The <see cref="IComponentParameterFactory"/>.
        /// </summary>
        private readonly IIComponentParameterFactory parameterFactory;

        /// <summary>
        /// The <see cref="IParameterSetsFactory"/>.
        /// </summary>
        private readonly IParameterSetsFactory parameterSetsFactory;

        /// <summary>
        /// The <see cref="IDefinitionChannelDataPointTemplatesFactory"/>.
        /// </summary>
        private readonly IMethodIDefinitionChannelDataPointTemplatesFactory dataPointTemplateFactory;

        /// <summary>
        /// The <see cref="IDefinitionSlotsFactory"/>.
        /// </summary>
        private readonly IMethodIDefinitionSlotsFactory slotDefinitionsFactory;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DefinitionComponentsFactory"/> class.
        /// </summary>
        /// <param name="parameterFactory">The <see cref="IComponentParameterFactory"/>.</param>
        /// <param name="parameterSetsFactory">The <see cref="IParameterSetsFactory"/>.</param>
        /// <param name="dataPointTemplateFactory">The <see cref="IDefinitionChannelDataPointTemplatesFactory"/>.</param>
        /// <param name="slotDefinitionsFactory">The <see cref="IDefinitionSlotsFactory"/>.</param>
        public DefinitionComponentsFactory(IIComponentParameterFactory parameterFactory, IParameterSetsFactory parameterSetsFactory, IMethodIDefinitionChannelDataPointTemplatesFactory dataPointTemplateFactory, IMethodIDefinitionSlotsFactory slotDefinitionsFactory)
        {
            this.parameterFactory = parameterFactory;
            this.parameterSetsFactory = parameterSetsFactory;
            this.dataPointTemplateFactory = dataPointTemplateFactory;
            this.slotDefinitionsFactory = slotDefinitionsFactory;
        }

        #endregion

        #region IDefinitionsSubFactory implementation

        #region Main methods

        /// <summary>
        /// Create <see cref="IComponentDefinition"/> by using raw models and optionally other needed collections.
        /// </summary>
        /// <param name="rawModels">The enumeration of <see cref="IDefinitionsRawSubModel"/> instances, that must be processed.</param>
        /// <param name="args">In case there should be further collections, that are needed for processing, they could be given as this argument.</param>
        /// <returns>
        /// The collection of new collection of <see cref="IComponentDefinition"/> created by this factory using the given collection of
        /// <see cref="IDefinitionsRawSubModel"/> instances probably completed with further collections, but without any ancestry structure implementation.
        /// </returns>
        public IDictionary<string, IComponentDefinition> Create(IEnumerable<RawDefinitionsModel.Component> rawModels, params object[] args)
        {
            // Both a channel dictionary and a channel template dictionary must appear exactly once
            // in args. If either one is missing or appears twice, every component is rejected and
            // an empty result is returned.
            return ArgumentValidations.All(validation => validation.Invoke(args)) ? CreateComponentDefinitions(VerifyNecessaryDefinitions<IChannelDefinition>(args), VerifyNecessaryDefinitions<IChannelTemplateDefinition>(args), rawModels.ToArray()) : new Dictionary<string, IComponentDefinition>();
        }

        #endregion

        #region Dependencies

        #region Validators

        /// <summary>
        /// Validates a specific set of <see cref="object">arguments</see>.
        /// </summary>
        /// <param name="evaluate">The <see cref="Func{TResult}">evaluation function</see>, that will validate an enumeration of <see cref="object"/>s.</param>
        /// <param name="message">The message for when there is a validation error.</param>
        /// <returns>The validation <see cref="Func{T, TResult}"/>.</returns>
        private static Func<IEnumerable<object>, bool> ValidateArguments(Func<IEnumerable<object>, bool> evaluate, string message)
        {
            return args =>
            {
                // A null evaluator counts as a failure and logs the default message.
                if (evaluate?.Invoke(args) == true)
                {
                    return true;
                }

                Log.Warn(message ?? "The Components could not be evaluated because of missing dependencies.");
                return false;
            };
        }

        /// <summary>
        /// Validates a specific <see cref="RawDefinitionsModel.Component"/>component definition.
        /// </summary>
        /// <param name="evaluate">The <see cref="Func{TResult}">evaluation function</see>, that will validate the given <see cref="RawDefinitionsModel.Component"/>component definition.</param>
        /// <param name="message">The message, that must be logged in case of a failing validations.</param>
        /// <returns>The validation <see cref="Func{T, TResult}"/>.</returns>
        private static Func<IDictionary<string, IChannelTemplateDefinition>, RawDefinitionsModel.Component, bool> ValidateComponentDefinition(Func<IDictionary<string, IChannelTemplateDefinition>, RawDefinitionsModel.Component, bool> evaluate, Func<RawDefinitionsModel.Component, string> message)
        {
            return (channelTemplates, component) =>
            {
                if (evaluate?.Invoke(channelTemplates, component) == true)
                {
                    return true;
                }

                Log.Warn(message?.Invoke(component) ?? $"The component with urn = {component.Urn} and name = {component.Name} was ignored.");
                return false;
            };
        }

        /// <summary>
        /// Validates a specific <see cref="IPackageParameterModelBase"/> parameter.
        /// </summary>
        /// <param name="evaluate">The <see cref="Func{TResult}">evaluation function</see>, that will validate the given <see cref="IPackageParameterModelBase"/> parameter.</param>
        /// <param name="message">The message, that must be logged in case of a failing validations.</param>
        /// <returns>The validation <see cref="Func{T, TResult}"/>.</returns>
        private static Func<IPackageParameterModelBase, bool> ValidatePackageParameter(Func<IPackageParameterModelBase, bool> evaluate, Func<IPackageParameterModelBase, string> message)
        {
            return parameter =>
            {
                // Unlike the argument and component wrappers, this evaluator is invoked without a
                // null check.
                if (evaluate.Invoke(parameter))
                {
                    return true;
                }

                Log.Warn(message?.Invoke(parameter) ?? $"The parameter with id = {parameter.Id} and key = {parameter.Key} was ignored.");
                return false;
            };
        }

        /// <summary>
        /// Validates a given <see cref="IRawParameterSet"/> parameter set.
        /// </summary>
        /// <param name="evaluate">The <see cref="Func{TResult}">evaluation function</see>, that will validate the given <see cref="IRawParameterSet"/> parameter.</param>
        /// <param name="message">The message, that must be logged in case of a failing validations.</param>
        /// <returns>The validation <see cref="Func{T, TResult}"/>.</returns>
        private static Func<IRawParameterSet, bool> ValidatePackageParameterSet(Func<IRawParameterSet, bool> evaluate, Func<IRawParameterSet, string> message)
        {
            return parameter =>
            {
                if (evaluate.Invoke(parameter))
                {
                    return true;
                }

                Log.Warn(message?.Invoke(parameter) ?? $"The parameter set with name = {parameter.Key} was ignored.");
                return false;
            };
        }

        #endregion

        /// <summary>
        /// Returns the item with the given key of a dictionary.
        /// </summary>
        /// <param name="dictionary">The dictionary to search in, may be <c>null</c>.</param>
        /// <param name="key">The key of the item.</param>
        /// <typeparam name="TResult">The type of the items.</typeparam>
        /// <returns>The matching item or <c>null</c> if the key is empty, the dictionary is missing or the key was not found.</returns>
        private static TResult ReceiveDictionaryItem<TResult>(IDictionary<string, TResult> dictionary, string key) where TResult : class
        {
            // Whitespace-only keys are treated as absent, the same as a null dictionary.
            if (string.IsNullOrWhiteSpace(key) || dictionary == null || !dictionary.ContainsKey(key))
            {
                return default(TResult);
            }

            return dictionary[key];
        }

        /// <summary>
        /// Verifies, if an enumeration of <see cref="object"/>.
        /// </summary>
        /// <param name="args">The enumeration of <see cref="object"/> to check.</param>
        /// <typeparam name="T">The type paramater for the dictionary.</typeparam>
        /// <returns>The <see cref="IDictionary{TKey,TValue}"/>, that matches the given type parameters or <c>null</c>.</returns>
        private IDictionary<string, T> VerifyNecessaryDefinitions<T>(params object[] args)
        {
            // Only called after validation, so SingleOrDefault finds exactly one match here.
            // Without that validation, a duplicate would throw.
            return args.SingleOrDefault(arg => arg is IDictionary<string, T>) as IDictionary<string, T>;
        }

        /// <summary>
        /// Checks whether the base type chain starting at the given raw model leads into a cycle.
        /// </summary>
        /// <param name="rawModels">The array of <see cref="RawDefinitionsModel.Component"/> instances, that could be read in.</param>
        /// <param name="rawModel">The <see cref="RawDefinitionsModel.Component"/> to start from.</param>
        /// <returns><c>true</c> if a base URN is reached twice, otherwise <c>false</c>.</returns>
        private static bool HasCyclicBase(RawDefinitionsModel.Component[] rawModels, RawDefinitionsModel.Component rawModel)
        {
            var visited = new HashSet<string>();
            var current = rawModel;

            while (current != null && !string.IsNullOrWhiteSpace(current.BaseTypeUrn))
            {
                if (!visited.Add(current.Urn ?? string.Empty))
                {
                    return true;
                }

                var baseTypeUrn = current.BaseTypeUrn;
                current = rawModels.FirstOrDefault(model => baseTypeUrn.Equals(model.Urn));
            }

            return false;
        }

        /// <summary>
        /// Creates a collection of <see cref="IComponentDefinition"/> by using the given enumeration of <seealso cref="RawDefinitionsModel.Component"/>.
        /// </summary>
        /// <param name="channels">The collection of <see cref="IChannelDefinition"/>s, that might be a base of a <see cref="IComponentChannelDefinition"/> or extension.</param>
        /// <param name="channelTemplates">The collection of <see cref="IChannelTemplateDefinition"/>s, that might be a base of a <see cref="IComponentChannelDefinition"/>.</param>
        /// <param name="rawModels">The enumeration of <see cref="RawDefinitionsModel.Component"/> instances to build definitions by.</param>
        /// <returns>The linked data model with the definition of all <see cref="IComponentDefinition"/> instances, that could be build.</returns>
        private IDictionary<string, IComponentDefinition> CreateComponentDefinitions(IDictionary<string, IChannelDefinition> channels, IDictionary<string, IChannelTemplateDefinition> channelTemplates, RawDefinitionsModel.Component[] rawModels)
        {
            IDictionary<string, UpdateObject<IComponentDefinition>> components = new Dictionary<string, UpdateObject<IComponentDefinition>>();

            rawModels.ForEach(rawModel => CreateComponentDefinition(components, channels, channelTemplates, rawModels, rawModel));
            // Second pass, run only after every valid component exists, because sub-components
            // look up other components by URN and need them all to be present. Doing this inside
            // the first pass would log valid sub-components as not found whenever they appear
            // later in the raw list.
            rawModels.ForEach(rawModel => UpdateComponentDefinition(components, channels, channelTemplates, rawModels, rawModel));

            // The UpdateObject wrapper exists only while the two passes run; callers receive the
            // bare definitions.
            return components.ToDictionary(entry => entry.Key, entry => entry.Value.Object);
        }

        /// <summary>
        /// Updates an existing <see cref="IComponentDefinition"/> with the given raw model in case of an extension relationship between
        /// two <see cref="IComponentType"/> entities.
        /// </summary>
        /// <param name="components">The components, that are saved until now.</param>
        /// <param name="channels">The enumeration of <see cref="IChannelDefinition"/> entities.</param>
        /// <param name="channelTemplates">The enumeration of <see cref="IChannelTemplateDefinition"/> entities.</param>
        /// <param name="rawModels">The raw models, that are existing.</param>
        /// <param name="rawModel">The raw model, that must be processed.</param>
        private void UpdateComponentDefinition(IDictionary<string, UpdateObject<IComponentDefinition>> components, IDictionary<string, IChannelDefinition> channels, IDictionary<string, IChannelTemplateDefinition> channelTemplates, RawDefinitionsModel.Component[] rawModels, RawDefinitionsModel.Component rawModel)
        {
            // Works only on components created in the first pass, and only once each. The Updated
            // flag keeps ancestors that were already handled through recursion from being rebuilt
            // when the loop reaches them.
            if (ComponentValidations.All(validation => validation.Invoke(channelTemplates, rawModel)) && !string.IsNullOrWhiteSpace(rawModel.Urn) && components.ContainsKey(rawModel.Urn) && !components[rawModel.Urn].Updated)
            {
                IComponentDefinition ancestorComponentDefinition = null;

                if (!string.IsNullOrWhiteSpace(rawModel.BaseTypeUrn))
                {
                    if (components.ContainsKey(rawModel.BaseTypeUrn))
                    {
                        // Makes sure the base's sub-components are resolved before they are
                        // inherited. Otherwise a base listed after the derived component would
                        // hand down an empty or stale sub-component set.
                        ancestorComponentDefinition = VerifyUpdatedComponentAncestor(components, channels, channelTemplates, rawModels, rawModel);
                    }
                    else
                    {
                        // Reached when the base failed in the first pass. The component keeps its
                        // first-pass definition, but its sub-components are never resolved.
                        Log.Warn($"Channel {rawModel.Urn} is not recognized because its base {rawModel.BaseTypeUrn} was not found.");
                        return;
                    }
                }

                ((PackageDefinitionsModel.Component)components[rawModel.Urn].Object).SubComponents = CreateComponentSubComponentsDefinition(rawModel, components, channels, ancestorComponentDefinition);
                components[rawModel.Urn].Updated = true;
            }
        }

        /// <summary>
        /// Updates an existing <see cref="IComponentDefinition"/> in case, that it was not yet updated by using the <see cref="UpdateComponentDefinition"/> before.
        /// </summary>
        /// <param name="components">The components, that are saved until now.</param>
        /// <param name="channels">The enumeration of <see cref="IChannelDefinition"/> entities.</param>
        /// <param name="channelTemplates">The enumeration of <see cref="IChannelTemplateDefinition"/> entities.</param>
        /// <param name="rawModels">The raw models, that are existing.</param>
        /// <param name="rawModel">The raw model, that must be processed.</param>
        /// <returns>The updated <see cref="IComponentDefinition"/> entity.</returns>
        private IComponentDefinition VerifyUpdatedComponentAncestor(IDictionary<string, UpdateObject<IComponentDefinition>> components, IDictionary<string, IChannelDefinition> channels, IDictionary<string, IChannelTemplateDefinition> channelTemplates, RawDefinitionsModel.Component[] rawModels, RawDefinitionsModel.Component rawModel)
        {
            var ancestor = components[rawModel.BaseTypeUrn];

            if (!ancestor.Updated)
            {
                // Equals is called on the base URN, which is known to be set here.
                RawDefinitionsModel.Component rawAncestorComponent = rawModels.FirstOrDefault(rm => rawModel.BaseTypeUrn.Equals(rm.Urn));
                
                if (rawAncestorComponent != null)
                {
                    // Recursion goes up the base chain. No cycle of base URNs reaches here: the
                    // first pass leaves out every component whose base chain loops.
                    UpdateComponentDefinition(components, channels, channelTemplates, rawModels, rawAncestorComponent);
                }
                else
                {
                    // The ancestor object created in the first pass is still returned even though
                    // its raw model is missing.
                    Log.Error($"{rawModel.BaseTypeUrn} definition was not found - the inheritance was igniored.");
                }
            }

            // The ancestor object is returned even when its raw model is missing, so inheritance
            // still uses whatever the first pass built.
            return ancestor.Object;
        }

        /// <summary>
        /// Creates a <see cref="IComponentDefinition"/> dependent model and adds it.
        /// </summary>
        /// <param name="components">The collection, that the components have to be added to.</param>
        /// <param name="channels">The collection, that the channels have to be added to.</param>
        /// <param name="channelTemplates">The <see cref="IDictionary{TKey,TValue}">key value pairs</see> of channel template definitions, that
        /// can be used as reference in children <see cref="IChannelDefinition"/>.</param>
        /// <param name="rawModels">The array of <see cref="RawDefinitionsModel.Component"/> instances, that could be read in.</param>
        /// /// <param name="rawModel">The <see cref="RawDefinitionsModel.Component"/>models to be used to create the given <see cref="IComponentDefinition"/> instance.</param>
        private void CreateComponentDefinition(IDictionary<string, UpdateObject<IComponentDefinition>> components, IDictionary<string, IChannelDefinition> channels, IDictionary<string, IChannelTemplateDefinition> channelTemplates, RawDefinitionsModel.Component[] rawModels, RawDefinitionsModel.Component rawModel)
        {
            // Validate the data model.
            if (ComponentValidations.All(validation => validation.Invoke(channelTemplates, rawModel)) && !string.IsNullOrWhiteSpace(rawModel.Urn) && !components.ContainsKey(rawModel.Urn))
            {
                IComponentDefinition baseComponentDefinition = null;
                IEnumerable<IComponentRestrictionDefinition> baseRestrictionDefinitions = null;

                if (!string.IsNullOrWhiteSpace(rawModel.BaseTypeUrn))
                {
                    // Exactly one raw model must carry the base URN. With zero or with two or more
                    // matches, the component is skipped, so a duplicated base URN rejects every
                    // component that derives from it.
                    if (rawModels.Count(model => rawModel.BaseTypeUrn.Equals(model.Urn)) == 1 && !HasCyclicBase(rawModels, rawModel))
                    {
                        // Builds the base first so that its definition is already in the
                        // dictionary when it is read below. The ContainsKey guard at the top of
                        // the recursive call stops a base from being built twice when several
                        // components share it.
                        this.CreateComponentDefinition(components, channels, channelTemplates, rawModels, rawModels.Single(model => rawModel.BaseTypeUrn.Equals(model.Urn)));
                    }
                    else
                    {
                        Log.Warn($"Component {rawModel.Urn} is not recognized because its base {rawModel.BaseTypeUrn} was not found.");
                        return;
                    }

                    // The base can still be missing after the recursive call if it failed
                    // validation or if its own base was not found. In that case the derived
                    // component is dropped as well.
                    if (components.ContainsKey(rawModel.BaseTypeUrn))
                    {
                        baseComponentDefinition = components[rawModel.BaseTypeUrn].Object;
                        // The clones are made lazily, each time Restrictions is enumerated, so
                        // every enumeration yields fresh copies.
                        baseRestrictionDefinitions = baseComponentDefinition?.Restrictions?.Select(restriction => (IComponentRestrictionDefinition) restriction.Clone());
                    }
                    else
                    {
                        Log.Warn($"Channel {rawModel.Urn} is not recognized because its base {rawModel.BaseTypeUrn} was not found.");
                        return;
                    }
                }

                var restrictions = rawModel.Restrictions.Select(CreateComponentRestrictionDefiniton).ToArray();
                var componentDefinition = new PackageDefinitionsModel.Component
                {
                    TypeUrn = rawModel.Urn,
                    BaseUrn = rawModel.BaseTypeUrn,
                    Name = rawModel.Name ?? baseComponentDefinition?.Name ?? string.Empty,
                    DefaultIcon = rawModel.DefaultIcon ?? baseComponentDefinition?.DefaultIcon ?? 0,
                    Restrictions = restrictions.Any() ? restrictions : baseRestrictionDefinitions,
                    Parameter = CreateComponentParametersDefinition(rawModel, baseComponentDefinition?.Parameter),
                    ParameterSets = CreateComponentParameterSetsDefintion(rawModel, baseComponentDefinition?.ParameterSets),
                    Channels = CreateComponentChannelsDefinition(rawModel, channels, channelTemplates, baseComponentDefinition),
                    ChannelReferences = CreateComponentChannelReferencesDefinition(rawModel, baseComponentDefinition),
                    SlotsDefinitions = CreateComponentSlotsDefinitions(rawModel, baseComponentDefinition),
                    ConfEstMilliSec = CreateConfEstMilliSec(rawModel, baseComponentDefinition),
                };

                components.Add(componentDefinition.TypeUrn, new UpdateObject<IComponentDefinition>{ Object = componentDefinition });
            }
        }

        /// <summary>
        /// Creates a <see cref="IPackageParameterSetsModel"/> instance that models the given <see cref="RawDefinitionsModel.Component"/> or <see cref="RawDefinitionsModel.SubComponent"/> model.
        /// </summary>
        /// <param name="rawModel">The raw model.</param>
        /// <param name="ancestor">The ancestor <see cref="IPackageParameterSetsModel"/>if available or <c>null</c>.</param>
        /// <returns>The <see cref="IPackageParameterSetsModel"/> instance or <c>null</c>.</returns>
        private IPackageParameterSetsModel CreateComponentParameterSetsDefintion(RawDefinitionsModel.ComponentBase rawModel, IPackageParameterSetsModel ancestor)
        {
            var parameterSets = new PackageParameterSetsModel();

            // Inherited sets are cloned first, and the raw sets are applied on top of them by the
            // update call below. A set that cannot be cloned or added is logged and dropped.
            foreach (IPackageParameterSetModel parameterSet in ancestor?.ParameterSets ?? new IPackageParameterSetModel[0])
            {
                var clonedParameterSet = parameterSet.Clone() as IPackageParameterSetModel;

                if (clonedParameterSet == null || !parameterSets.TryAddParameterSet(clonedParameterSet))
                {
                    // The log names the base URN for components and the URN for sub-components,
                    // and it falls back to an empty string.
                    Log.Error($"Failed to add parameter set '{parameterSet.Key}' to '{(rawModel as RawDefinitionsModel.Component)?.BaseTypeUrn ?? (rawModel as RawDefinitionsModel.SubComponent)?.Urn ?? string.Empty}'.");
                }
            }

            parameterSetsFactory.Update(parameterSets, rawModel.ParameterSets?.ToArray());

            return parameterSets;
        }
        /// <summary>
        /// Creates a <see cref="IDictionary{TKey,TValue}"/> collection containing the <see cref="IPackageParameterModelBase"/> instances that
        /// represents the given <see cref="RawDefinitionsModel.ParameterHost"/> model.
        /// </summary>
        /// <param name="rawModel">The raw model.</param>
        /// <param name="ancestorParameters">The ancestor <see cref="IDictionary{TKey,TValue}"/> collection containing the <see cref="IPackageParameterModelBase"/>
        /// instances if available or <c>null</c>.</param>
        /// <param name="templateParameters">The template <see cref="IDictionary{TKey,TValue}"/> collection containing the <see cref="IPackageParameterModelBase"/>
        /// instances if available or <c>null</c>.</param>
        /// <returns>The <see cref="IDictionary{TKey,TValue}"/> collection containing the <see cref="IPackageParameterModelBase"/> instances that represents the given <see cref="RawDefinitionsModel.ParameterHost"/> model.</returns>
        private IDictionary<string, IPackageParameterModelBase> CreateComponentParametersDefinition(RawDefinitionsModel.ParameterHost rawModel, IDictionary<string, IPackageParameterModelBase> ancestorParameters = null, IDictionary<string, IPackageParameterModelBase> templateParameters = null)
        {
            IDictionary<string, IPackageParameterModelBase> result = new Dictionary<string, IPackageParameterModelBase>();

            // Ancestor and template parameters are cloned so that later updates never change the
            // shared base definitions. If both sources contain the same key, the ancestor entry
            // is kept.
            ConcatParameters(ancestorParameters, templateParameters)?.Where(kvp => ParameterValidations.All(validation => validation.Invoke(kvp.Value))).ForEach(kvp => { if (!result.ContainsKey(kvp.Key)) { result.Add(kvp.Key, (IPackageParameterModelBase)kvp.Value.Clone()); } });

            // Own parameters that reuse an inherited Id are skipped here; instead, the inherited
            // clone is updated in place by the loop below. For example, if the ancestor has ids
            // {a, b} and the raw model has {b, c}, the result holds clone a, clone b updated from
            // raw b, and new c.
            new List<IPackageParameterModelBase>(rawModel.Parameter.Select(model => ((IParameterFactory)parameterFactory).Create(model, null)))
                .Where(originParam => ParameterValidations.All(validation => validation.Invoke(originParam)) && !result.ContainsKey(originParam.Id))
                .ForEach(originParam => result.Add(originParam.Id, originParam));

            // Only ancestor parameters receive overrides. Template parameters that the raw model
            // redefines are neither replaced nor updated.
            foreach (var ancestorParameter in ancestorParameters?.Values ?? new IPackageParameterModelBase[0])
            {
                var clonedParameter = rawModel.Parameter.FirstOrDefault(param => param.Id != null && param.Id.Equals(ancestorParameter.Id));
                if (clonedParameter != null)
                {
                    // This indexer cannot miss: an ancestor parameter that failed validation was
                    // left out of result, but it was also never matched, because the raw Id equals
                    // an ancestor Id that passed validation. If an invalid ancestor parameter has
                    // the same Id as a raw one, however, the raw one was added as new at line 450,
                    // so the key is present either way.
                    parameterFactory.Update(result[clonedParameter.Id], clonedParameter);
                }
            }

            return result;
        }

        /// <summary>
        /// Concatenates two variants of parameters to one enumeration.
        /// </summary>
        /// <param name="ancestorParameters">The collection containing the ancestor parameters.</param>
        /// <param name="templateParameters">The collection containing the parameters of the given channel template.</param>
        /// <returns>The concatenated collection containing the parameters.</returns>
        private IEnumerable<KeyValuePair<string, IPackageParameterModelBase>> ConcatParameters(IDictionary<string, IPackageParameterModelBase> ancestorParameters, IDictionary<string, IPackageParameterModelBase> templateParameters)
        {
            if (ancestorParameters != null && templateParameters != null)
            {
                return ancestorParameters.Concat(templateParameters);
            }

            if (ancestorParameters != null)
            {
                return ancestorParameters;
            }

            return templateParameters;
        }

        /// <summary>
        /// Creates the component subcomponents definition.
        /// </summary>
        /// <param name="rawModel">The <see cref="RawDefinitionsModel.Component"/> model, that must be translated.</param>
        /// <param name="components">The already built components.</param>
        /// <param name="channels">The channels to pick the references from.</param>
        /// <param name="ancestor">In case there are ancestors in a corresponding type hierarchy assign it here. (optional = null)</param>
        /// <returns>The created definition <see cref="IDictionary{TKey,TValue}"/> collection containing the <see cref="IComponentSubComponentDefinition"/> instances.</returns>
        private IDictionary<string, IComponentSubComponentDefinition> CreateComponentSubComponentsDefinition(RawDefinitionsModel.Component rawModel, IDictionary<string, UpdateObject<IComponentDefinition>> components, IDictionary<string, IChannelDefinition> channels, IComponentBase ancestor = null)
        {
            IComponentDefinition definitionComponent = ancestor as IComponentDefinition;
            IDictionary<string, IComponentSubComponentDefinition> result = new Dictionary<string, IComponentSubComponentDefinition>();

            foreach (RawDefinitionsModel.SubComponent rawSubComponent in rawModel.SubComponents)
            {
                // A sub-component with an empty URN gets past this check and is then rejected
                // below by the TypeUrn test, since its URN can only fall back to the ancestor's or
                // the component's TypeUrn.
                if (!string.IsNullOrWhiteSpace(rawSubComponent.Urn) && !components.ContainsKey(rawSubComponent.Urn))
                {
                    Log.Error($"The SubComponent {rawSubComponent.Urn} of {rawModel.Urn} is ignored because the definiton was not found!");
                    continue;
                }

                // Ancestor sub-components are matched by the raw sub-component URN. The matched
                // definition supplies defaults for every field the raw model leaves unset.
                IComponentSubComponentDefinition scDefinition = CreateComponentSubComponentDefinition(rawSubComponent, channels, ReceiveDictionaryItem(components, rawSubComponent.Urn)?.Object, ReceiveDictionaryItem(definitionComponent?.SubComponents, rawSubComponent.Urn));

                // The first occurrence wins, and later duplicates are logged. The ancestor
                // sub-components appended afterwards never overwrite own entries.
                if (!string.IsNullOrWhiteSpace(scDefinition.TypeUrn) && !result.ContainsKey(scDefinition.TypeUrn))
                {
                    result.Add(scDefinition.TypeUrn, scDefinition);
                }
                else
                {
                    Log.Warn($"SubComponent {rawSubComponent.Urn} of component {rawModel.Urn} was ignored because it was defined multiple times.");
                }
            }

            // In case there is an ancestor transfer the subcomponents.
            definitionComponent?.SubComponents?.Values.ForEach(ch =>
            {
                // Inherited entries are cloned so that edits on the derived component do not reach
                // the ancestor's collection.
                if (!string.IsNullOrWhiteSpace(ch.TypeUrn) && !result.ContainsKey(ch.TypeUrn))
                {
                    result.Add(ch.TypeUrn, (IComponentSubComponentDefinition)ch.Clone());
                }
            });

            return result;
        }

        /// <summary>
        /// Creates a <see cref="IComponentSubComponentDefinition"/> instance.
        /// </summary>
        /// <param name="rawSubComponent">The <see cref="SubComponent"/> model that must be translated into a <see cref="PackageDefinitionsModel.SubComponent"/> model.</param>
        /// <param name="channels">The channels to pick the references from.</param>
        /// <param name="definitionComponent">In case there is a <see cref="IComponentDefinition"/> available that matches the ID of the given <see cref="SubComponent"/> assign it here. (optional = null)</param>
        /// <param name="ancestorSubComponent">In case there is a ancestor SubComponent available, that is existing assign it here.</param>
        /// <returns>The created <see cref="IComponentSubComponentDefinition"/> instance.</returns>
        private IComponentSubComponentDefinition CreateComponentSubComponentDefinition(RawDefinitionsModel.SubComponent rawSubComponent, IDictionary<string, IChannelDefinition> channels, IComponentDefinition definitionComponent = null, IComponentSubComponentDefinition ancestorSubComponent = null)
        {
            // This stays lazy and unevaluated. It is used only when the sub-component defines no
            // own restrictions, so a missing ancestor gives null restrictions.
            var componentRestrictionDefinitions = ancestorSubComponent?.Restrictions?.Select(entry => (IComponentRestrictionDefinition) entry.Clone());
            var restrictions = rawSubComponent.Restrictions.Select(CreateComponentRestrictionDefiniton).ToArray();
            var result = new PackageDefinitionsModel.SubComponent
            {
                TypeUrn = rawSubComponent.Urn ?? ancestorSubComponent?.TypeUrn ?? definitionComponent?.TypeUrn,
                Name = rawSubComponent.Name ?? ancestorSubComponent?.Name ?? definitionComponent?.Name,
                DefaultIcon = rawSubComponent.DefaultIcon ?? ancestorSubComponent?.DefaultIcon ?? definitionComponent?.DefaultIcon ?? 1,
                Type = rawSubComponent.Type ?? ancestorSubComponent?.Type ?? default(SubComponentType),
                Count = rawSubComponent.Count ?? ancestorSubComponent?.Count ?? 1,
                Max = rawSubComponent.Max ?? ancestorSubComponent?.Max ?? 1,
                Channels = CreateComponentChannelsDefinition(rawSubComponent, channels, null, (IComponentBase)ancestorSubComponent ?? definitionComponent),
                ChannelReferences = CreateComponentChannelReferencesDefinition(rawSubComponent, (IComponentBase)ancestorSubComponent ?? definitionComponent),
                Parameter = CreateComponentParametersDefinition(rawSubComponent, (ancestorSubComponent?.Parameter ?? definitionComponent?.Parameter)?.ToDictionary(pr => pr.Key, pr => (IPackageParameterModelBase)pr.Value.Clone())),
                ParameterSets = CreateComponentParameterSetsDefintion(rawSubComponent, ancestorSubComponent?.ParameterSets),
                Restrictions = restrictions.Any() ? restrictions : componentRestrictionDefinitions, // In case no new restrictions are defined, for this sub-component old restrictions are reused.
                SlotsDefinitions = CreateComponentSlotsDefinitions(rawSubComponent, ancestorSubComponent),
                ConfEstMilliSec = rawSubComponent.ConfEstMilliSec
            };

            return result;
        }

        private IPackageSlotsDefinitionsModel CreateComponentSlotsDefinitions(RawDefinitionsModel.ComponentBase rawModel, IComponentBase ancestor)
        {
            if (rawModel.SlotsDefinitions == null)
            {
                return ancestor?.SlotsDefinitions;
            }

            return slotDefinitionsFactory.Create(rawModel.SlotsDefinitions);
        }
        /// <summary>
        /// Creates the component channels definition.
        /// </summary>
        /// <param name="rawModel">The raw channel model.</param>
        /// <param name="channels">The channels defined before.</param>
        /// <param name="channelTemplates">The collection of channel templates, that are defined before.</param>
        /// <param name="ancestor">The optional ancestor <see cref="IComponentDefinition"/> or <see cref="IComponentSubComponentDefinition"/> to get the channels from.</param>
        /// <returns>The channels dictionary.</returns>
        private IDictionary<string, IComponentChannelDefinition> CreateComponentChannelsDefinition(RawDefinitionsModel.ComponentBase rawModel, IDictionary<string, IChannelDefinition> channels, IDictionary<string, IChannelTemplateDefinition> channelTemplates, IComponentBase ancestor = null)
        {
            IDictionary<string, IComponentChannelDefinition> result = new Dictionary<string, IComponentChannelDefinition>();

            foreach (RawDefinitionsModel.ComponentChannel rawChannel in rawModel.Channels)
            {
                // SingleOrDefault throws if the ancestor has two channels with the same TypeUrn,
                // and it throws on an ancestor channel whose TypeUrn is null. A raw channel with a
                // null TypeUrn matches nothing here.
                IComponentChannelDefinition channelDef = CreateComponentChannelDefinition(rawChannel, ReceiveDictionaryItem(channels, rawChannel.TypeUrn), ReceiveDictionaryItem(channelTemplates, rawChannel.FromTemplate), ancestor?.Channels.Values.SingleOrDefault(ch => ch.TypeUrn.Equals(rawChannel.TypeUrn)));

                // Channels are keyed by their resolved TypeUrn, so two raw channels made from the
                // same template collide and the second one is dropped.
                if (!string.IsNullOrWhiteSpace(channelDef.TypeUrn) && !result.ContainsKey(channelDef.TypeUrn))
                {
                    result.Add(channelDef.TypeUrn, channelDef);
                }
                else
                {
                    Log.Warn($"Channel {rawChannel.TypeUrn} of component {rawModel.Urn} was ignored because it was defined multiple times.");
                }
            }

            // In case there is an ancestor transfer the channels.
            ancestor?.Channels.Values.ForEach(ch =>
            {
                if (!string.IsNullOrWhiteSpace(ch.TypeUrn) && !result.ContainsKey(ch.TypeUrn))
                {
                    result.Add(ch.TypeUrn, (IComponentChannelDefinition) ch.Clone());
                }
            });

            return result;
        }

        /// <summary>
        /// Creates the definition of a single <see cref="RawDefinitionsModel.ComponentChannel"/> channel.
        /// </summary>
        /// <param name="rawChannel">The <see cref="RawDefinitionsModel.ComponentChannel"/> model, that must be used to create the definition from.</param>
        /// <param name="definitionChannel">The available <see cref="IChannelDefinition"/> instance for reuse in case of inheritance. (optional = null)</param>
        /// <param name="definitionChannelTemplate">The available <see cref="IChannelTemplateDefinition"/> instance for reuse in case of inheritance. (optional = null)</param>
        /// <param name="ancestorChannel">The available <see cref="IComponentChannelDefinition"/> instance for reuse in case of inheritance. (optional = null)</param>
        /// <returns>The corresponding <see cref="IComponentChannelDefinition"/> instance.</returns>
        private IComponentChannelDefinition CreateComponentChannelDefinition(RawDefinitionsModel.ComponentChannel rawChannel, IChannelDefinition definitionChannel = null, IChannelTemplateDefinition definitionChannelTemplate = null, IComponentChannelDefinition ancestorChannel = null)
        {
            PackageDefinitionsModel.ComponentChannel result = new PackageDefinitionsModel.ComponentChannel
            {
                Count = rawChannel.Count ?? ancestorChannel?.Count ?? 1,
                DefaultIcon = rawChannel.DefaultIcon ?? ancestorChannel?.DefaultIcon ?? 1,
                Name = (rawChannel.Name ?? ancestorChannel?.Name) ?? definitionChannel?.Name,
                TypeUrn = rawChannel.TypeUrn ?? ancestorChannel?.TypeUrn ?? definitionChannelTemplate?.Urn ?? definitionChannel?.BaseTypeUrn,
                DependencyParameter = rawChannel.DependencyParameter ?? ancestorChannel?.DependencyParameter,
                DependencyCondition = rawChannel.DependencyCondition ?? ancestorChannel?.DependencyCondition,
                Parameter = CreateComponentParametersDefinition(rawChannel, ancestorChannel?.Parameter, definitionChannelTemplate?.Parameter),
                ParameterSet = CreateParameterSetDefinition(rawChannel.ParameterSets?.ToArray(), definitionChannelTemplate?.ParameterSet),
                DataPoints = CreateComponentChannelDataPoints(rawChannel, definitionChannelTemplate),
                ConfEstMilliSec = rawChannel.ConfEstMilliSec ?? ancestorChannel?.ConfEstMilliSec,
                FromTemplate = rawChannel.FromTemplate ?? ancestorChannel?.FromTemplate,
                FieldType = (rawChannel.FieldType ?? ancestorChannel?.FieldType) ?? definitionChannelTemplate?.FieldType,
                SlotId = rawChannel.SlotId ?? ancestorChannel?.SlotId
            };

            return result;
        }

        /// <summary>
        /// Translates the given model to the corresponding integer value of confirmation time.
        /// </summary>
        /// <param name="rawModel">The <see cref="ComponentBase"/> raw model to translate.</param>
        /// <param name="ancestor">The optional ancestor value.</param>
        /// <returns>The corresponding integer or <c>null</c>.</returns>
        private int? CreateConfEstMilliSec(RawDefinitionsModel.ComponentBase rawModel, IComponentBase ancestor = null)
        {
            return rawModel.ConfEstMilliSec ?? ancestor?.ConfEstMilliSec;
        }

        /// <summary>
        /// Creates a <see cref="IDictionary{TKey,TValue}"/> multi-store that can be used as channel data points.
        /// </summary>
        /// <param name="rawChannel">The raw channel model.</param>
        /// <param name="definitionChannelTemplate">The possible matching <see cref="IChannelTemplateDefinition"/> model.</param>
        /// <returns>The <see cref="IDictionary{TKey,TValue}"/> multi-store that contains the data points.</returns>
        private IDictionary<int, IChannelDataPointTemplateDefinition> CreateComponentChannelDataPoints(RawDefinitionsModel.ComponentChannel rawChannel, IChannelTemplateDefinition definitionChannelTemplate = null)
        {
            // With a template, raw data points are combined with the template's points; without
            // one, only the raw points are used. A null raw list reaches the factory as null in
            // both branches.
            return definitionChannelTemplate?.DataPoints != null ? dataPointTemplateFactory.Create(definitionChannelTemplate.DataPoints, rawChannel.DataPoints?.ToArray()) : dataPointTemplateFactory.Create(rawChannel.DataPoints?.ToArray());
        }

        /// <summary>
        /// Creates a <see cref="IPackageParameterSetsModel"/> instance, that models the given <see cref="IRawParameterSet"/> raw models.
        /// </summary>
        /// <param name="rawParameterSets">The enumeration of <see cref="IDefinitionsSubFactory{TResultTypeModel,TRawModel}"/> with the type parameter <see cref="IPackageParameterSetsModel"/> and <see cref="IRawParameterSet"/>.</param>
        /// <param name="packageParameterSetsModel">The possible <see cref="IPackageParameterSetsModel"/> instance to add the new <see cref="IPackageParameterSetModel"/> instances to. (optional = null)</param>
        /// <returns>The edited or created <see cref="IPackageParameterSetsModel"/> instance.</returns>
        private IPackageParameterSetsModel CreateParameterSetDefinition(IRawParameterSet[] rawParameterSets, IPackageParameterSetsModel packageParameterSetsModel)
        {
            // The ancestor set is cloned so that Update does not change the template's shared
            // instance.
            var result = (IPackageParameterSetsModel)packageParameterSetsModel?.Clone();
            // When the raw channel has no parameter sets, the caller passes null through
            // ?.ToArray(), which is treated as an empty array.
            IRawParameterSet[] parameterSets = (rawParameterSets ?? new IRawParameterSet[0]).Where(rawParameterSet => ParameterSetValidations.All(validation => validation.Invoke(rawParameterSet))).ToArray();

            if (result != null)
            {
                parameterSetsFactory.Update(result, parameterSets);
            }
            else
            {
                result = parameterSetsFactory.Create(parameterSets);
            }

            return result;
        }

        /// <summary>
        /// Creates a <see cref="string"/> dictionary containing the <see cref="IComponentChannelReferenceDefinition"/> instances that represents the given <see cref="RawDefinitionsModel.ComponentBase"/> model.
        /// </summary>
        /// <param name="rawModel">The raw model.</param>
        /// <param name="ancestor">The ancestor <see cref="IDictionary{TKey,TValue}"/> collection containing the <see cref="IPackageParameterModelBase"/> instances if available or <c>null</c>.</param>
        /// <returns>The <see cref="string"/> dictionary containing the <see cref="IComponentChannelReferenceDefinition"/> instances that represents the given <see cref="RawDefinitionsModel.ComponentBase"/> model.</returns>
        private IDictionary<string, IComponentChannelReferenceDefinition> CreateComponentChannelReferencesDefinition(RawDefinitionsModel.ComponentBase rawModel, IComponentBase ancestor = null)
        {
            IDictionary<string, IComponentChannelReferenceDefinition> result = new Dictionary<string, IComponentChannelReferenceDefinition>();

            foreach (RawDefinitionsModel.ComponentChannelRef rawChannelRef in rawModel.ChannelRefs)
            {
                // Matched by reference URN, not by type URN. SingleOrDefault throws when the
                // ancestor holds duplicates or a null ReferenceUrn.
                IComponentChannelReferenceDefinition channelRefDef = CreateComponentChannelReferenceDefinition(rawChannelRef, ancestor?.ChannelReferences.Values.SingleOrDefault(ch => ch.ReferenceUrn.Equals(rawChannelRef.ReferenceTypeUrn)));

                // Empty reference URNs are rejected, which also covers the empty-string fallback
                // used in the reference definition.
                if (!string.IsNullOrWhiteSpace(channelRefDef.ReferenceUrn) && !result.ContainsKey(channelRefDef.ReferenceUrn))
                {
                    result.Add(channelRefDef.ReferenceUrn, channelRefDef);
                }
                else
                {
                    Log.Warn($"ChannelReference {rawChannelRef.ReferenceTypeUrn} of component {rawModel.Urn} was ignored because it was defined multiple times.");
                }
            }

            // In case there is an ancestor transfer the channel refs.
            ancestor?.ChannelReferences.Values.ForEach(ch =>
            {
                if (!string.IsNullOrWhiteSpace(ch.ReferenceUrn) && !result.ContainsKey(ch.ReferenceUrn))
                {
                    result.Add(ch.ReferenceUrn, (IComponentChannelReferenceDefinition) ch.Clone());
                }
            });

            return result;
        }

        /// <summary>
        /// Creates the definition of a single <see cref="RawDefinitionsModel.ComponentChannelRef"/> channel reference.
        /// </summary>
        /// <param name="rawChannel">The <see cref="RawDefinitionsModel.ComponentChannelRef"/> model, that must be used to create the definition from.</param>
        /// <param name="ancestorChannel">The available <see cref="IComponentChannelReferenceDefinition"/> instance for reuse in case of inheritance. (optional = null)</param>
        /// <returns>The corresponding <see cref="IComponentChannelReferenceDefinition"/> instance.</returns>
        private IComponentChannelReferenceDefinition CreateComponentChannelReferenceDefinition(RawDefinitionsModel.ComponentChannelRef rawChannel, IComponentChannelReferenceDefinition ancestorChannel = null)
        {
            PackageDefinitionsModel.ComponentChannelReference result = new PackageDefinitionsModel.ComponentChannelReference
            {
                TypeUrn = rawChannel.TypeUrn ?? ancestorChannel?.TypeUrn ?? string.Empty,
                Name = rawChannel.Name ?? ancestorChannel?.Name ?? string.Empty,
                ReferenceUrn = rawChannel.ReferenceTypeUrn ?? ancestorChannel?.ReferenceUrn ?? string.Empty,
                DefaultIcon = rawChannel.DefaultIcon ?? ancestorChannel?.DefaultIcon ?? 1,
                Count = rawChannel.Count ?? ancestorChannel?.Count ?? 1,
                DependencyParameter = rawChannel.DependencyParameter ?? ancestorChannel?.DependencyParameter ?? string.Empty,
                DependencyCondition = rawChannel.DependencyCondition ?? ancestorChannel?.DependencyCondition ?? string.Empty,
                Parameter = CreateComponentParametersDefinition(rawChannel, ancestorChannel?.Parameter?.ToDictionary(pr => pr.Key, pr => (IPackageParameterModelBase)pr.Value.Clone()))
            };

            return result;
        }

        /// <summary>
        /// Creates a <see cref="IComponentRestrictionDefinition"/> dependent model.
        /// </summary>
        /// <param name="rawModel">The raw model.</param>
        /// <returns>The <see cref="IComponentRestrictionDefinition"/> based on the project model.</returns>
        private IComponentRestrictionDefinition CreateComponentRestrictionDefiniton(RawDefinitionsModel.Restriction rawModel)
        {
            PackageDefinitionsModel.ComponentRestrictionDefinition result = new PackageDefinitionsModel.ComponentRestrictionDefinition
            {
                Type = rawModel.Type ?? default(RestrictionType),
                Value = rawModel.Value ?? 1,
                Conditions = rawModel.Conditions.Select(CreateComponentRestrictionConditionDefinition)
            };

            return result;
        }

        /// <summary>
        /// Creates a <see cref="IComponentRestrictionConditionDefinition"/> dependent model.
        /// </summary>
        /// <param name="rawModel">The raw model.</param>
        /// <returns>The <see cref="IComponentRestrictionConditionDefinition"/> based on the project model.</returns>
        private IComponentRestrictionConditionDefinition CreateComponentRestrictionConditionDefinition(RawDefinitionsModel.Restriction.Condition rawModel)
        {
            var result = new PackageDefinitionsModel.ComponentRestrictionConditionDefinition
            {
                Type = rawModel.Type.GetValueOrDefault(),
                Operator = rawModel.Operator.GetValueOrDefault(),
                Dependencies = rawModel.Dependencies.Select(CreateComponentRestrictionDependencyDefinition)
            };

            return result;
        }

        /// <summary>
        /// Creates a <see cref="IComponentRestrictionConditionDependencyDefinition"/> dependent model.
        /// </summary>
        /// <param name="rawModel">The raw model.</param>
        /// <returns>The <see cref="IComponentRestrictionConditionDependencyDefinition"/> based on the project model.</returns>
        private IComponentRestrictionConditionDependencyDefinition CreateComponentRestrictionDependencyDefinition(RawDefinitionsModel.Restriction.Condition.Dependency rawModel)
        {
            var result = new PackageDefinitionsModel.ComponentRestrictionConditionDependencyDefinition
            {
                Attrbute = rawModel.Attribute ?? "TypeUrn",
                Value = new Regex(string.IsNullOrEmpty(rawModel.Value) ? ".*" : rawModel.Value)
            };

            return result;
        }

        #endregion

        #endregion
    }
}
