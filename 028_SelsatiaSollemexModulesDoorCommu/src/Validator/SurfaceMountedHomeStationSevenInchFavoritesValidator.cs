/*
 * Warns about favorite buttons on one type of home station component that point at nothing or at
 * something unconnected. ValidateInternal opens one repository, walks each DCS physical device,
 * its sub-devices and their components, and pairs each with its localized package model, which may
 * be null. For a component of the matching type, each of the two favorite-type enum parameters
 * picks whether a trigger channel, an internal-call channel or a camera channel reference is read.
 * That address is resolved in the repository, and its association is checked. Message text is
 * built lazily by closures and added as a warning with navigation requests to the component.
 */
using System;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.DoorCommunication.Validator
{
    public class SurfaceMountedHomeStationSevenInchFavoritesValidator : ValidatorBase, IValidator
    {
        /// <summary>
        /// Compared with string.Equals against each component's TypeUrn, so the match is exact and
        /// case-sensitive; components of any other type are ignored.
        /// </summary>
        private const string ComponentUrn = "de.selsatia.schema.components.DCS.HomeStation.SM.7Zoll";

        private readonly IDevicesCollectionProvider devicesCollectionProvider;
        private readonly IComponentService componentService;
        private readonly IBuildingStructureExtractor buildingStructureExtractor;
        private readonly ILocalizationService localizationService;
        private readonly IRepositoryFactory repositoryFactory;
        private readonly IEntityAddressingScheme entityAddressingScheme;
        /// <summary>
        /// Read once per validator instance and used as the source of every warning this class
        /// adds.
        /// </summary>
        private readonly string sourceName = Resources.Resources.DoorCommunicationValidatorSource;

        public SurfaceMountedHomeStationSevenInchFavoritesValidator(
            IDevicesCollectionProvider devicesCollectionProvider,
            IComponentService componentService,
            IBuildingStructureExtractor buildingStructureExtractor,
            ILocalizationService localizationService,
            IRepositoryFactory repositoryFactory,
            IEntityAddressingScheme entityAddressingScheme)
        {
            this.devicesCollectionProvider = devicesCollectionProvider;
            this.componentService = componentService;
            this.buildingStructureExtractor = buildingStructureExtractor;
            this.localizationService = localizationService;
            this.repositoryFactory = repositoryFactory;
            this.entityAddressingScheme = entityAddressingScheme;
        }

        protected override void ValidateInternal()
        {
            // One repository serves the whole run and is disposed after the last device, so no
            // helper below may keep it or anything read through it.
            using (var repository = repositoryFactory.CreateRepository())
            {
                // Only physical devices whose SystemType equals Dcs are visited.
                foreach (var physicalDeviceModel in devicesCollectionProvider
                    .GetPhysicalDevicesBy(d => d.SystemType.Equals(SystemTypeEnum.Dcs)))
                {
                    ValidateSubDeviceModels(repository, physicalDeviceModel);
                }
            }
        }

        private void ValidateSubDeviceModels(IRepository repository, IPhysicalDeviceModel physicalDeviceModel)
        {
            // The localized package model is fetched once per physical device and shared by all
            // its sub-devices.
            var localizedPhysicalDevice = localizationService.GetPackageDeviceModelWithDevicePackageDefaults(physicalDeviceModel.PackageId);
            foreach (var subDeviceModel in devicesCollectionProvider.GetSubDevices<ISubDeviceModel>(physicalDeviceModel, null))
            {
                // The localized sub-device is the first one with the same system type, or null
                // when none matches; null is carried down and handled with null-conditional
                // access.
                ValidateComponents(repository, subDeviceModel,
                    localizedPhysicalDevice
                        .SubDevices.FirstOrDefault(
                            sd => sd.SystemType.Equals(subDeviceModel.SystemType)));
            }
        }

        private void ValidateComponents(IRepository repository, ISubDeviceModel subDeviceModel, IPackageSubDeviceModel localizedSubDevice)
        {
            // When localizedSubDevice is null, every component gets a null localized component,
            // and labels later fall back to the model's own parameters.
            componentService.GetComponents(subDeviceModel, null)
                .ForEach(component => ValidateComponent(repository, component,
                    localizedSubDevice?.Components.FirstOrDefault(comp => comp.TypeUrn.Equals(component.TypeUrn))));
        }

        private void ValidateComponent(IRepository repository, IComponentModel componentModel, IPackageComponentModel localizedComponent)
        {
            if (ComponentUrn.Equals(componentModel.TypeUrn))
            {
                ValidateComponentParameter(repository, componentModel, localizedComponent);
            }
        }

        private void ValidateComponentParameter(IRepository repository, IComponentModel componentModel, IPackageComponentModel localizedComponent)
        {
            // The as cast gives null for a favorite-type parameter that is not an enum model; such
            // nulls are passed on and skipped in ValidateFavorite.
            var favoritesSelections = FavoriteButtons.Select(favorite => componentModel.Parameters[favorite.Id] as IGenericParameterEnumModel).ToArray();
            foreach (var favorite in favoritesSelections)
            {
                ValidateFavorite(repository, componentModel, localizedComponent, favorite);
            }
        }

        private void ValidateFavorite(IRepository repository, IComponentModel componentModel, IPackageComponentModel localizedComponent, IGenericParameterEnumModel favorite)
        {
            // The button is looked up again by the parameter's id; a null favorite yields no match
            // and returns early. SingleOrDefault would throw if two table entries shared an id.
            var availableFavorite = FavoriteButtons.SingleOrDefault(fav => fav.Id.Equals(favorite?.Id));
            if (availableFavorite == null) return;

            // Only these three exact values lead to a check; any other value, null included, adds
            // no message. Trigger and internal call read channel parameters, while camera reads a
            // channel reference parameter.
            switch (favorite.ValueString)
            {
                case "Trigger":
                    ValidateFavorite<IGenericParameterChannelModel>(repository,
                        param => param.Value, componentModel, localizedComponent, availableFavorite.Id, availableFavorite.TriggerId, favorite.ValueString);
                    break;
                case "InternalCall":
                    ValidateFavorite<IGenericParameterChannelModel>(repository,
                        param => param.Value, componentModel, localizedComponent, availableFavorite.Id, availableFavorite.InternalCallId, favorite.ValueString);
                    break;
                case "Camera":
                    ValidateFavorite<IGenericParameterChannelRefModel>(repository,
                        param => param.Value, componentModel, localizedComponent, availableFavorite.Id, availableFavorite.CameraId, favorite.ValueString);
                    break;
            }
        }

        private void ValidateFavorite<TParameter>(IRepository repository,
            Func<TParameter, string> value,
            IComponentModel componentModel, IPackageComponentModel localizedComponent,
            string favoriteId,
            string selection, string selectionName)
            where TParameter : class, IGenericParameterModel
        {
            // If the selection parameter is missing from the cast or is of another type,
            // selectedParameter is null, channelValue stays null and a no-selection warning is
            // added.
            var selectedParameter = componentModel.Parameters[selection] as TParameter;
            var channelValue = selectedParameter != null ? value?.Invoke(selectedParameter) : null;

            if (string.IsNullOrEmpty(channelValue))
            {
                AddValidationMessage(componentModel, NoSelectionMessage(localizedComponent, favoriteId, selectionName));
                return;
            }

            // The runtime type of the parameter, not the selection name, decides whether the
            // address is resolved as a channel or as a channel reference.
            switch (selectedParameter)
            {
                case IGenericParameterChannelModel _:
                    ValidateChannelFavorite(repository, componentModel, localizedComponent, channelValue, favoriteId, selectionName);
                    break;
                case IGenericParameterChannelRefModel _:
                    ValidateChannelRefFavorite(repository, componentModel, localizedComponent, channelValue, favoriteId, selectionName);
                    break;
            }
        }

        private void ValidateChannelFavorite(IRepository repository, IComponentModel componentModel, IPackageComponentModel localizedComponent, string channelAddress, string favoriteId, string selectionName)
        {
            // Only the component's own channels are searched, matched by the URN the addressing
            // scheme gives each one. SingleOrDefault throws if two channels share that URN.
            var addressedChannel = repository.GetChildCollection<IChannelModel>(componentModel, QualifiedName.Channels)
                .ToArray().SingleOrDefault(ch => entityAddressingScheme.GetUrn(ch).Equals(channelAddress));

            // An address that names no existing channel is reported the same way as an empty
            // selection.
            if (addressedChannel == null)
            {
                AddValidationMessage(componentModel, NoSelectionMessage(localizedComponent, favoriteId, selectionName));
                return;
            }

            // A channel counts as connected when at least one channel reference is associated with
            // it; otherwise the warning names the channel.
            if (!repository.GetAssociatedEntities<IChannelRefModel>(addressedChannel, QualifiedName.ChannelRefAndChannelAssociation).Any())
            {
                AddValidationMessage(componentModel,
                    NotConnectedSelectionMessage(localizedComponent, favoriteId, selectionName, addressedChannel.EntityName));
            }
        }

        private void ValidateChannelRefFavorite(IRepository repository, IComponentModel componentModel, IPackageComponentModel localizedComponent, string channelRefAddress, string favoriteId, string selectionName)
        {
            // Channel references can sit on the component or on any of its generic sub-components,
            // so both sets are concatenated before the URN match.
            var subComponents = repository
                .GetChildCollection<ISubComponentModel>(componentModel, QualifiedName.GenericSubComponents)
                .ToArray();
            var addressedChannelRef = repository.GetChildCollection<IChannelRefModel>(componentModel, QualifiedName.ChannelRefs)
                .Concat(subComponents
                    .SelectMany(subComponent => repository.GetChildCollection<IChannelRefModel>(subComponent,
                        QualifiedName.ChannelRefs))).ToArray()
                .SingleOrDefault(ch => entityAddressingScheme.GetUrn(ch).Equals(channelRefAddress));

            if (addressedChannelRef == null)
            {
                AddValidationMessage(
                    componentModel,
                    NoSelectionMessage(localizedComponent, favoriteId, selectionName));
                return;
            }

            // This mirrors the channel check from the other side: the reference counts as
            // connected when at least one channel is associated with it.
            if (!repository.GetAssociatedEntities<IChannelModel>(addressedChannelRef, QualifiedName.ChannelRefAndChannelAssociation).Any())
            {
                AddValidationMessage(componentModel,
                    NotConnectedSelectionMessage(localizedComponent, favoriteId, selectionName, addressedChannelRef.EntityName));
            }
        }

        /// <summary>
        /// Returns a closure so the text is only assembled when AddValidationMessage runs; it is
        /// then called with the same component that the warning is attached to.
        /// </summary>
        private Func<IComponentModel, string> NoSelectionMessage(IPackageComponentModel localizedComponent, string favoriteId, string selection)
        {
            return (componentModel) =>
            {
                var favoriteName = GetLocalizedOrFallbackLabel(componentModel, localizedComponent, favoriteId);
                var selectionType = GetLocalizedOrFallbackValue(componentModel, localizedComponent, favoriteId, selection);
                // Each placeholder token in the resource text is replaced; a token the resource
                // lacks is simply left out of the result.
                return Resources.Resources.DcsSmhm7InchNoSelectionValidationErrorMessage
                    .Replace(MessagePartIdentifier.FavoriteName, favoriteName)
                    .Replace(MessagePartIdentifier.ComponentName, componentModel.EntityName)
                    .Replace(MessagePartIdentifier.SelectionType, selectionType);
            };
        }

        private Func<IComponentModel, string> NotConnectedSelectionMessage(IPackageComponentModel localizedComponent, string favoriteId, string selection, string selectedObjectName)
        {
            return (componentModel) =>
            {
                var favoriteName = GetLocalizedOrFallbackLabel(componentModel, localizedComponent, favoriteId);
                var selectionType = GetLocalizedOrFallbackValue(componentModel, localizedComponent, favoriteId, selection);
                return Resources.Resources.DcsSmhm7InchNotConnectedSelectionValidationErrorMessage
                    .Replace(MessagePartIdentifier.FavoriteName, favoriteName)
                    .Replace(MessagePartIdentifier.ComponentName, componentModel.EntityName)
                    .Replace(MessagePartIdentifier.SelectionType, selectionType)
                    .Replace(MessagePartIdentifier.SelectionName, selectedObjectName);
            };
        }

        private void AddValidationMessage(IComponentModel componentModel, Func<IComponentModel, string> createMessage)
        {
            // Navigation requests lead from the "ProjectCheck" root to the component's id and are
            // copied into a list before the message is created.
            var navigationRequests = buildingStructureExtractor
                .GetNavigationRequestsToTargetWithRoot(
                    componentModel.Id,
                    "ProjectCheck")
                .ToList();
            // Every message from this validator has warning level and is handed to the base
            // class's Add.
            Add(new ValidationMessage(sourceName, ErrorLevel.Warning, createMessage(componentModel), navigationRequests));
        }

        private string GetLocalizedOrFallbackLabel(IComponentModel componentModel, IPackageComponentModel localizedComponent, string favoriteId)
        {
            // The localized label is used if there is a localized component with a parameter of
            // this id and a non-null label; otherwise the model parameter's own label is used.
            return localizedComponent?.Parameter.FirstOrDefault(param => param.Id.Equals(favoriteId))?.Label
                   ?? componentModel.Parameters[favoriteId].Label;
        }

        private string GetLocalizedOrFallbackValue(IComponentModel componentModel, IPackageComponentModel localizedComponent, string favoriteId, string selection)
        {
            // The selection is mapped to localized text by position, so both value lists must be
            // in the same order. Example: model values Trigger, InternalCall, Camera with two
            // localized values and selection Camera gives index 2; since the localized list has
            // length 2, the raw "Camera" is returned.
            var favoriteSelections = (componentModel.Parameters[favoriteId] as IGenericParameterEnumModel)?.Values ?? Array.Empty<string>();
            var localizedValues =
                ((localizedComponent?.Parameter.FirstOrDefault(param => param.Id.Equals(favoriteId)) as
                    IPackageParameterEnumModel)?.Values.ToArray()) ?? Array.Empty<string>();

            for (var index = 0; index < favoriteSelections.Length; index++)
            {
                if (favoriteSelections[index].Equals(selection))
                {
                    return localizedValues.Length > index ? localizedValues[index] : favoriteSelections[index];
                }
            }

            // A selection not found among the model values is shown as it is, or as "'unknown'"
            // when it is null or empty.
            return !string.IsNullOrEmpty(selection) ? selection : "'unknown'";
        }

        /// <summary>
        /// Each entry ties one favorite-type enum parameter id to the ids of the three parameters
        /// that may hold its target. The ids must stay distinct for the SingleOrDefault lookup in
        /// ValidateFavorite.
        /// </summary>
        private static readonly FavoriteButton[] FavoriteButtons = new FavoriteButton[]
        {
            new FavoriteButton
            {
                Id = "component.FavoriteType",
                TriggerId = "component.TiggerAction",
                InternalCallId = "component.InternalCall",
                CameraId = "component.Camera"
            },
            new FavoriteButton
            {
                Id = "component.FavoriteType2",
                TriggerId = "component.TiggerAction2",
                InternalCallId = "component.InternalCall2",
                CameraId = "component.Camera2"
            }
        };

        /// <summary>
        /// The internal setters are used only by the initializers of the static table above.
        /// </summary>
        private class FavoriteButton
        {
            public string Id { get; internal set; }

            public string TriggerId { get; internal set; }

            public string InternalCallId { get; internal set; }

            public string CameraId { get; internal set; }
        }

        /// <summary>
        /// Holds only the placeholder tokens that the message closures replace in the resource
        /// strings.
        /// </summary>
        private struct MessagePartIdentifier
        {
            public const string FavoriteName = "{favoriteName}";
            public const string ComponentName = "{componentName}";
            public const string SelectionType = "{selectionType}";
            public const string SelectionName = "{selectionName}";
        }
    }
}
