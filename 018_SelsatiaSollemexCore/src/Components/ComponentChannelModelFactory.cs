using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Types;
using Selsatia.Sollemex.Core.Contracts.Components;

namespace Selsatia.Sollemex.Core.Components
{
    /// <summary>
    ///     Creates the view models for a channels
    /// </summary>
    public class ComponentChannelModelFactory : IChannelModelFactory
    {
        private const string ChannelUrnPrefix = "de.selsatia.schema.channels.";
        private readonly IPropertyValidator nameValidator;
        private readonly Func<IIdObject, IChannelInformation, IChannelModel> createGenericChannelModel;
        private readonly IGenericParameterModelFactory genericParameterModelFactory;
        private readonly ILocalizationService localizationService;
        private readonly IPackageVariableResolver packageVariableResolver;
        private readonly IParameterDependenciesFactory parameterDependenciesFactory;
        private readonly IParameterSetsModelFactory parameterSetsModelFactory;

        /// <summary>
        /// Creates a new instance of the <see cref="ComponentChannelModelFactory" /> class.
        /// </summary>
        /// <param name="nameValidator">Validator used to generate unique names inside the module.</param>
        /// <param name="createGenericChannelModel">Create a new <see cref="GenericChannelModel"/> instance.</param>
        /// <param name="genericParameterModelFactory">The generic parameter model factory.</param>
        /// <param name="localizationService">The localization service.</param>
        /// <param name="packageVariableResolver">The package variable resolver.</param>
        /// <param name="parameterDependenciesFactory">The parameter dependencies factory.</param>
        /// <param name="parameterSetsModelFactory">The parameter sets model factory.</param>
        public ComponentChannelModelFactory(
            IPropertyValidator nameValidator,
            Func<IIdObject, IChannelInformation, IChannelModel> createGenericChannelModel,
            IGenericParameterModelFactory genericParameterModelFactory,
            ILocalizationService localizationService,
            IPackageVariableResolver packageVariableResolver,
            IParameterDependenciesFactory parameterDependenciesFactory,
            IParameterSetsModelFactory parameterSetsModelFactory)
        {
            this.nameValidator = nameValidator;
            this.createGenericChannelModel = createGenericChannelModel;
            this.genericParameterModelFactory = genericParameterModelFactory;
            this.localizationService = localizationService;
            this.packageVariableResolver = packageVariableResolver;
            this.parameterDependenciesFactory = parameterDependenciesFactory;
            this.parameterSetsModelFactory = parameterSetsModelFactory;
        }

        /// <inheritdoc />
        public bool CanCreate(
            IPackageChannelModel channel,
            IServiceObject channelHost) =>
            channelHost is IComponentModelBase && channel.TypeUrn.StartsWith(ChannelUrnPrefix);

        /// <summary>
        /// Creates the channel view model for the given package channel.
        /// </summary>
        /// <param name="channel">The relevant Channel.</param>
        /// <param name="parentUri">Parent URI.</param>
        /// <param name="index">Starts with one for the current index. Greater than one if channel is an clone of themsevles.</param>
        /// <param name="smartIndex">A module local unique inidex.</param>
        /// <param name="calculatedIndex">Current index calculated by package dependencies</param>
        /// <param name="calculatedObjectId">Object Id calculated by package dependencies</param>
        /// <param name="existingNames">The existing names used to create a unique logical name.</param>
        /// <param name="dependencies">The optional parent dependencies</param>
        /// <returns></returns>
        public IChannelModel Create(
            IPackageChannelModel channel,
            string parentUri,
            int index,
            string smartIndex,
            int calculatedIndex,
            int calculatedObjectId,
            HashSet<string> existingNames,
            params IPackageModelBase[] dependencies)
        {
            var channelInformation = this.CreateChannelInformation(channel, smartIndex, calculatedIndex, calculatedObjectId, existingNames, dependencies);
            var channelModel = this.createGenericChannelModel(IdObject.CreateNewId(parentUri, QualifiedName.Channels), channelInformation);

            var lastIndex = 0;
            // A channel with no parameter list gets no parameter models, though its parameter sets
            // are still created below.
            channel.Parameter?.ForEach(parameter =>
            {
                // A parameter with Count 0 or 1 still yields one model; a Count of 3 yields models
                // with i = 1, 2 and 3.
                for (var i = 1; i <= (parameter.Count > 1 ? parameter.Count : 1); i++)
                {
                    var genericParameterModel = this.genericParameterModelFactory.CreateParameterModel(
                        channel,
                        parameter,
                        i,
                        calculatedIndex,
                        lastIndex);

                    // Each parameter model is created from the index of the one before it, so this
                    // running value carries across parameters as well as across repeats; changing
                    // the loop order changes the indices.
                    lastIndex = genericParameterModel.Index;

                    // When the channel model has no parameter collection, the created models are
                    // dropped, but lastIndex has already moved on.
                    channelModel.Parameters?.Add(genericParameterModel);
                }
            });

            channelModel.ParameterSetsModel = this.parameterSetsModelFactory.Create(channel);

            return channelModel;
        }

        private IChannelInformation CreateChannelInformation(
            IPackageChannelModel channel,
            string smartIndex,
            int calculatedIndex,
            int calculatedObjedtId,
            HashSet<string> existingNames,
            params IPackageModelBase[] dependencies)
        {
            // With no logical name template, the last dot-separated part of the type URN is the
            // base name, so "de.selsatia.schema.channels.switch" gives "switch". The template is
            // formatted with 1 as its only argument.
            var logicalName = this.nameValidator.CreateLogicalName(
                existingNames,
                string.Format(channel.LogicalNameTemplate ?? channel.TypeUrn.Split('.').Last(), 1));

            var localizedName = this.CreateChannelName(channel, calculatedIndex, dependencies);

            // When the channel is a component channel, we need to fetch the slotId and resolve its variables
            var slotId = (channel as IPackageComponentChannel)?.SlotId;
            // Only component channels carry a slot id; for other channels, and for a null slot id,
            // the resolved slot id stays null.
            var resolvedSlotId = slotId == null
                ? null
                : this.packageVariableResolver.GetTextValue(slotId, calculatedIndex, 1);

            // For channels that are not component channels, both dependency arguments are null.
            var dependencyParameters = this.parameterDependenciesFactory.Create(
                (channel as IPackageComponentChannel)?.DependencyParameter,
                (channel as IPackageComponentChannel)?.DependencyCondition,
                calculatedIndex);

            return new ChannelInformation(
                localizedName,
                channel.TypeUrn,
                logicalName,
                channel.FieldType,
                channel.FieldHandlerName,
                channel.Enabled,
                channel.Visible,
                calculatedObjedtId,
                channel.ObjectId,
                channel.Index,
                channel.DefaultIcon,
                smartIndex,
                dependencyParameters,
                resolvedSlotId);
        }

        private string CreateChannelName(IPackageChannelModel channel, int calcualtedIndex, params IPackageModelBase[] dependencies)
        {
            // Only the first component and the first sub-component among the dependencies count,
            // so their order matters when several of a kind are passed.
            var immediateComponent = dependencies.FirstOrDefault(dep => dep is IPackageComponentModel) as IPackageComponentModel;
            var immediateSubComponent = dependencies.FirstOrDefault(dep => dep is IPackageSubComponentModel) as IPackageSubComponentModel;
            // The localized name wins; the package channel name is the fallback when the lookup
            // returns nothing or a null name.
            var channelTypeName = this.localizationService.GetPackageComponentChannelModel(
                    channel,
                    immediateComponent?.TypeUrn ?? string.Empty,
                    immediateSubComponent?.TypeUrn)?.Name
                ?? channel.Name;

            // Package variables in the name are resolved against the calculated index, so cloned
            // channels get distinct names.
            return this.packageVariableResolver.GetTextValue(channelTypeName, calcualtedIndex, 1);
        }
    }
}
