/*
 * Builds project models for imported components beneath physical device models that were already
 * created, and records each new object under its import id. Create walks devices and then their
 * components. Each component is resolved against its device's package and created under the
 * device's sub device. Its parameters are then adapted, followed by its sub components and finally
 * its channels. Channels and simple sub components are not created: they are matched to models the
 * component already holds, while complex sub components are created and appended.
 * NewCreatedObjects both collects the result and steers channel matching, and lookup misses or
 * ambiguities are logged and the item skipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.ProjectCreation;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.Package;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Types;
using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;
using IParameter = Selsatia.Sollemex.Core.Contracts.ProjectCreation.IParameter;

namespace Selsatia.Sollemex.Core.Project.ProjectCreation
{
    public class ComponentCreationOperation : CreationOperationBase, IComponentCreationOperation
    {
        /// <summary>
        /// Names the channel parameter whose value is a comma-separated list of the parameter names
        /// that identify a channel among others of the same type URN.
        /// </summary>
        private const string ParameterChannelIdentifier = "<Identifier>";
        /// <summary>
        /// Prefix that marks an imported parameter as an alternative spelling of a parameter name;
        /// a prefixed parameter takes precedence over the plain one when identifying channels.
        /// </summary>
        private const string AlternativeParameterIdentifier = "<Alt>";
        private const string DisplayNameParameterKey = "DisplayName";
        private readonly IComponentService componentService;
        private readonly IPackageService packageService;
        private readonly IDevicesCollectionProvider devicesCollectionProvider;
        private readonly IParameterAdaptionOperation parameterAdaptionOperation;
        private readonly IRepositoryFactory repositoryFactory;

        public ComponentCreationOperation(IComponentService componentService, IPackageService packageService,
            IDevicesCollectionProvider devicesCollectionProvider,
            IParameterAdaptionOperation parameterAdaptionOperation,
            IRepositoryFactory repositoryFactory)
        {
            this.repositoryFactory = repositoryFactory;
            this.componentService = componentService;
            this.packageService = packageService;
            this.devicesCollectionProvider = devicesCollectionProvider;
            this.parameterAdaptionOperation = parameterAdaptionOperation;
        }

        public IDictionary<int, IServiceObject> Create(IEnumerable<IDevice> devices,
            IDictionary<int, IServiceObject> createdObjects, IRepository repo)
        {
            // Both maps must be set before any creation step runs, because the helpers below read
            // and add to NewCreatedObjects while matching.
            AllCreatedObjects = createdObjects;
            NewCreatedObjects = new Dictionary<int, IServiceObject>();
            // One repository scope wraps the whole run and is disposed when all devices are done,
            // so every model in the result is created through it.
            using (var repository = repositoryFactory.CreateRepository(repo))
            {
                foreach (var device in devices)
                {
                    var physicalDeviceModel = GetCreatedModel<IPhysicalDeviceModel>(device.Id);
                    foreach (var component in device.Components)
                    {
                        CreateComponent(component, physicalDeviceModel, repository);
                    }
                }
            }

            // Only the objects added during this call are returned, keyed by import id;
            // Dictionary.Add throws if two imported items share an id.
            return NewCreatedObjects;
        }

        private void CreateComponent(IComponent component, IPhysicalDeviceModel physicalDeviceModel,
            IRepository repository)
        {
            // The sub device is looked up before the package check, and may be null when no sub
            // device shares the physical device's system type.
            var subDeviceModel = GetSubDeviceModel(physicalDeviceModel, repository);
            var packageComponentModel = GetPackageComponentModel(component.TypeUrn, physicalDeviceModel.PackageId);
            if (packageComponentModel == null)
            {
                Log.Warn(
                    $"The component with id {component.Id} and type {component.TypeUrn} could not be found in device package {physicalDeviceModel.PackageId} and will be ignored.");
                // Skipping here also skips the component's sub components and channels, since they
                // have no parent model to attach to.
                return;
            }

            var componentModel =
                componentService.CreateComponentModel(packageComponentModel, subDeviceModel, repository);
            // Registered before the sub components and channels, so the component is in the map by
            // the time its children are processed.
            NewCreatedObjects.Add(component.Id, componentModel);
            parameterAdaptionOperation.Adapt(componentModel, component.Parameters, repository);
            CreateSubComponents(component.SubComponents, physicalDeviceModel.PackageId, componentModel, repository);
            // Channels come last, after the sub components have been created.
            AddExistingChannels(component.Channels, componentModel, repository);
        }

        private void AddExistingChannels(IEnumerable<IChannel> channels, IComponentModelBase componentModel,
            IRepository repository)
        {
            // The channels compared against are the ones the component model already has; if the
            // service returns null, no imported channel of this component is matched.
            var channelModels = componentService.GetChannels(componentModel, repository)?.ToList();
            if (channelModels != null)
            {
                foreach (var channel in channels)
                {
                    AddExistingChannel(channel, componentModel, channelModels, repository);
                }
            }
        }

        private void AddExistingChannel(IChannel channel, IComponentModelBase componentModel,
            List<IChannelModel> channelModels, IRepository repository)
        {
            // The list is materialised once, so Count and Single below work on the same result.
            var matchingChannels = GetMatchingChannels(channel, channelModels).ToList();
            if (matchingChannels.Count() == 1)
            {
                var channelModel = matchingChannels.Single();
                var displayNameParameterValue =
                    channel.Parameters.SingleOrDefault(parameter => parameter.Name.Equals(DisplayNameParameterKey))
                        ?.Value;
                // A DisplayName parameter on the imported channel renames the model; without one
                // the existing entity name is kept.
                channelModel.EntityName = displayNameParameterValue ?? channelModel.EntityName;
                parameterAdaptionOperation.Adapt(channelModel, channel.Parameters, repository);
                // Registering the model here removes it from the pool for later imported channels
                // with the same type URN; see the tie-break in GetMatchingChannels.
                NewCreatedObjects.Add(channel.Id, matchingChannels.SingleOrDefault());
            }
            else if (matchingChannels.IsEmpty())
            {
                Log.Debug(
                    $"The channel with id {channel.Id} and type {channel.TypeUrn} could not be found on parent (sub) component {componentModel.TypeUrn} and will be ignored.");
            }
            else
            {
                Log.Debug(
                    $"The channel with id {channel.Id} and type {channel.TypeUrn} exists several times with the given type urn on parent (sub) component {componentModel.TypeUrn} and will be ignored. Currently the channels are identified by type urn & checks read only parameters (like ButtonNumber), so duplicated definitions may cause problems...");
            }
        }

        private IEnumerable<IChannelModel> GetMatchingChannels(IChannel channel,
            IEnumerable<IChannelModel> channelModels)
        {
            // Type URN equality is the first filter; a single hit is accepted without checking any
            // parameter.
            var foundChannels = channelModels.Where(channelModel => channelModel.TypeUrn.Equals(channel.TypeUrn))
                .ToArray();
            if (foundChannels.Count() > 1)
            {
                // Narrowing can leave zero models, which the caller logs as not found rather than
                // as a duplicate.
                foundChannels = GetChannelsMatchingParameter(channel, foundChannels).ToArray();
                if (foundChannels.Count() > 1)
                {
                    // Tie-break for models that cannot be told apart: the first one not yet
                    // claimed wins. For example, with three identical button channels A, B and C,
                    // the first imported channel gets A and the second gets B. Once all are
                    // claimed, this yields nothing.
                    foundChannels =
                        foundChannels.Where(channelModel => !NewCreatedObjects.Values.Contains(channelModel)).Take(1).ToArray();
                }
            }

            return foundChannels;
        }

        private IEnumerable<IChannelModel> GetChannelsMatchingParameter(IChannel channel,
            IEnumerable<IChannelModel> foundChannels)
        {
            var identificationParameters = GetIdentifierParameter(channel).ToArray();
            // Declared identifiers turn matching into an all-must-match test; without them any
            // single shared value is enough.
            return identificationParameters.Any()
                ? GetChannelsNamedMatchingParameter(identificationParameters, foundChannels)
                : GetChannelsByAnyMatchingParameter(channel, foundChannels);
        }

        private IEnumerable<IParameter> GetIdentifierParameter(IChannel channel)
        {
            // Split does not trim, so "ButtonNumber,Row" names two parameters but "ButtonNumber,
            // Row" names " Row", which matches no parameter name. A missing identifier parameter
            // gives an empty list, and nothing is yielded.
            var parameterNames = channel.Parameters
                                     .SingleOrDefault(param => ParameterChannelIdentifier.Equals(param.Name))?.Value
                                     .Split(',')
                                 ?? new string[0];
            foreach (var parameter in channel.Parameters)
            {
                // If both "<Alt>Row" and "Row" exist and Row is listed, only "<Alt>Row" is yielded
                // (with its prefix kept in the name), so each listed name yields one parameter.
                if (parameter.Name.StartsWith(AlternativeParameterIdentifier) &&
                    parameterNames.Contains(parameter.Name.Substring(AlternativeParameterIdentifier.Length)))
                {
                    yield return parameter;
                }
                else if (parameterNames.Contains(parameter.Name) &&
                         !channel.Parameters.Any(param =>
                             param.Name.Equals(AlternativeParameterIdentifier + parameter.Name)))
                {
                    yield return parameter;
                }
            }
        }

        private IEnumerable<IChannelModel> GetChannelsNamedMatchingParameter(IEnumerable<IParameter> identificationParameters,
            IEnumerable<IChannelModel> foundChannels)
        {
            var identifiers = identificationParameters.ToArray();
            foreach (var channelModel in foundChannels)
            {
                // Starts true only when there are identifiers, so an empty identifier set matches
                // no model instead of every model.
                var allIdentifiersMatch = identifiers.Any();
                foreach (var identifier in identifiers)
                {
                    // Each identifier needs exactly one model parameter whose key fits its name,
                    // and that parameter's text must equal the imported value. For example,
                    // "<Alt>ButtonNumber"=3 matches key "ButtonNumber" with ValueString "3"; a
                    // missing key makes the comparison false.
                    allIdentifiersMatch &= channelModel.Parameters.SingleOrDefault(param =>
                                ParameterNameMatchesDirectOrWithAlternative(identifier.Name, param.Key))?
                            .ValueString
                            .Equals(identifier.Value) == true;
                }

                if (allIdentifiersMatch)
                {
                    yield return channelModel;
                }
            }
        }

        private bool ParameterNameMatchesDirectOrWithAlternative(string pattern, string name)
        {
            // The pattern is the imported name, and only it may carry the prefix. So ("<Alt>Row",
            // "Row") is true but ("Row", "<Alt>Row") is false.
            return pattern.Equals(name) || pattern.StartsWith(AlternativeParameterIdentifier) &&
                pattern.Substring(AlternativeParameterIdentifier.Length).Equals(
                    name);
        }

        /// <summary>
        /// Fallback when no identifiers are declared: a model is kept if any one of its parameters
        /// equals the imported value of the same name. The display name is excluded because it is
        /// overwritten on import, and only the OBVOBEX hints None and Affix take part.
        /// </summary>
        private IEnumerable<IChannelModel> GetChannelsByAnyMatchingParameter(IChannel channel,
            IEnumerable<IChannelModel> foundChannels)
        {
            return foundChannels.Where(channelModel => channelModel.Parameters.Any(parameter =>
            {
                // FirstOrDefault means that when both "Row" and "<Alt>Row" are imported, whichever
                // comes first in the imported list supplies the value.
                var value = channel.Parameters.FirstOrDefault(convertedParameter =>
                    ParameterNameMatchesDirectOrWithAlternative(convertedParameter.Name, parameter.Key))?.Value;
                return value != null && !parameter.Key.Equals(DisplayNameParameterKey) &&
                       (parameter.ObvobexHint.Equals(ObvobexHintEnum.None) || parameter.ObvobexHint.Equals(ObvobexHintEnum.Affix)) &&
                       parameter.ValueString.Equals(value);
            }));
        }

        private void CreateSubComponents(IEnumerable<ISubComponent> subComponents, string packageId,
            IComponentModel componentModel, IRepository repository)
        {
            // A component without sub components may pass null, which is treated as an empty list.
            if (subComponents != null)
            {
                foreach (var subComponent in subComponents)
                {
                    CreateSubComponent(subComponent, packageId, componentModel, repository);
                }
            }
        }

        private void CreateSubComponent(ISubComponent subComponent, string packageId, IComponentModel componentModel,
            IRepository repository)
        {
            // Package sub components are looked up by package id, parent component type URN and
            // sub component type URN, so the same URN can resolve differently under different
            // components.
            var packageSubComponentModel =
                GetPackageSubComponentModel(subComponent.TypeUrn, packageId, componentModel);
            if (packageSubComponentModel == null)
            {
                Log.Debug(
                    $"The subcomponent with id {subComponent.Id} and type {subComponent.TypeUrn} could not be found in device package {packageId} beneath component {componentModel.TypeUrn} and will be ignored.");
                return;
            }

            switch (packageSubComponentModel.Type)
            {
                // Complex sub components are new instances, placed after the current last sub
                // component of the parent.
                case SubComponentType.Complex:
                {
                    var lastSubComponent = FindLastSubComponentInComponent(repository, componentModel);
                    var subComponentModel = componentService.Create(packageSubComponentModel, componentModel,
                        repository, lastSubComponent, null);
                    AddSubComponentAndRunFurtherOperations(subComponent, repository, subComponent.Id,
                        subComponentModel);
                    break;
                }
                // Simple sub components already exist on the component model, so they are found by
                // type URN rather than created.
                case SubComponentType.Simple:
                {
                    var subComponentModels = componentService
                        .GetSubComponentsByUrn(componentModel, subComponent.TypeUrn, repository)
                        .ToList();
                    switch (subComponentModels.Count())
                    {
                        // Only a unique URN match is used; zero or several matches are logged and
                        // the imported sub component is dropped together with its channels.
                        case 1:
                            var subComponentModel = subComponentModels.SingleOrDefault();
                            AddSubComponentAndRunFurtherOperations(subComponent, repository, subComponent.Id,
                                subComponentModel);
                            break;
                        case 0:
                            Log.Debug(
                                $"The contained component with id {subComponent.Id} and type {subComponent.TypeUrn} could not be found in device package {packageId} and will be ignored.");
                            break;
                        default:
                            Log.Debug(
                                $"The contained component with id {subComponent.Id} and type {subComponent.TypeUrn} exists several times with the given type urn in device package {packageId} and will be ignored. Currently the sub components are identified by type urn, so duplicated definitions cause problems...");
                            break;
                    }

                    // Any other sub component type falls through both cases and is skipped without
                    // a log entry.
                    break;
                }
            }
        }

        private ISmartIndex FindLastSubComponentInComponent(IRepository repository, IComponentModel componentModel)
        {
            // Existing generic sub components of the component are ordered by SmartIndex, and the
            // highest one becomes the predecessor.
            var subComponents =
                repository.GetChildCollection<ISubComponentModel>(componentModel, QualifiedName.GenericSubComponents);
            var predecessorModel = subComponents?.OrderBy(assoc => assoc.SmartIndex).LastOrDefault();
            if (predecessorModel == null)
            {
                // Null tells the component service that no predecessor exists.
                return null;
            }

            // The wrapper reads and writes the predecessor's SmartIndex through delegates, so any
            // change the service makes goes to the predecessor model itself.
            return new SmartIndex(() => predecessorModel.SmartIndex, index => predecessorModel.SmartIndex = index);
        }

        private void AddSubComponentAndRunFurtherOperations(ISubComponent subComponent, IRepository repository,
            int jsonId,
            ISubComponentModel subComponentModel)
        {
            // Registered before its channels are matched, in the same order that CreateComponent
            // uses for components.
            NewCreatedObjects.Add(jsonId, subComponentModel);
            parameterAdaptionOperation.Adapt(subComponentModel, subComponent.Parameters, repository);
            AddExistingChannels(subComponent.Channels, subComponentModel, repository);
        }

        private ISubDeviceModel GetSubDeviceModel(IPhysicalDeviceModel physicalDeviceModel, IRepository repo)
        {
            // When several sub devices share the physical device's system type, the first one the
            // provider returns is used.
            return devicesCollectionProvider.GetSubDevicesBy<ISubDeviceModel>(
                    physicalDeviceModel, subDevice => subDevice.SystemType.Equals(physicalDeviceModel.SystemType), repo)
                .FirstOrDefault();
        }

        private IPackageComponentModel GetPackageComponentModel(string typeUrn, string packageId)
        {
            return packageService.GetComponent(packageId, typeUrn);
        }

        private IPackageSubComponentModel GetPackageSubComponentModel(string subComponentTypeUrn, string packageId,
            IComponentModel componentModel)
        {
            return packageService.GetSubComponent(packageId, componentModel.TypeUrn, subComponentTypeUrn);
        }
    }
}
