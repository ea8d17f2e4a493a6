/*
 * Produces a slot-table row for one slot channel, with the channel id and a display name that is
 * resolved asynchronously from localized package definitions. The constructor sets the id at once
 * and starts the lookup. It keeps that task so that awaiting the object itself waits for
 * localization. DisplayName stays null until the lookup ends. The lookup picks localized slot
 * definitions by host kind (component or sub-device) and finds the slot and then the channel by
 * id. It falls back to the channel's own name when definitions exist but yield no usable text.
 */
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Logging;
using log4net;
using System;
using System.Linq;

namespace Selsatia.Sollemex.Core.Ui.Components.Slots
{
    public class SlotTableOperationItemViewModel :
        ISlotTableOperationItemViewModel,
        IAsyncConstructor
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(SlotTableOperationItemViewModel));

        /// <summary>
        /// Started once in the constructor; GetAwaiter hands out this same task, so every await on
        /// the instance observes the single run and any exception it raised.
        /// </summary>
        private readonly Task initializeLocalization;

        #region CTOR

        public SlotTableOperationItemViewModel(
            ISlotChannelModel slotChannelModel,
            ISlotHostModel slotHost,
            ISlotModelBase slotModel,
            ILocalizationService localizationService,
            IRepositoryFactory repositoryFactory)
        {
            Id = slotChannelModel.Id;
            initializeLocalization = LoadLocalizations(slotChannelModel, slotHost, slotModel, localizationService, repositoryFactory);
        }

        #endregion //CTOR

        #region ISlotTableOperationItemViewModel

        public string Id { get; }
        public string DisplayName { get; private set; }

        #endregion //ISlotTableOperationItemViewModel

        #region ITaskAwaitable

        /// <summary>
        /// Makes the instance awaitable: 'await item' resumes once LoadLocalizations has finished.
        /// </summary>
        public TaskAwaiter GetAwaiter()
        {
            return initializeLocalization.GetAwaiter();
        }

        #endregion //ITaskAwaitable

        #region Init Helper

        private async Task LoadLocalizations(
            ISlotChannelModel slotChannelModel,
            ISlotHostModel slotHost,
            ISlotModelBase slot,
            ILocalizationService localizationService,
            IRepositoryFactory repositoryFactory)
        {
            // The repository lives only for this lookup and is disposed after the await completes,
            // because GetLocalizedSlotsDefinitions may need it to find a sub-device's parent
            // device.
            using (IRepository repository = repositoryFactory.CreateRepository())
            {
                IPackageSlotsDefinitionsModel localizedSlotsDefinitionsModel = await GetLocalizedSlotsDefinitions(localizationService, slotHost, repository);

                // Without localized definitions DisplayName is left null rather than given the
                // fallback name.
                if (localizedSlotsDefinitionsModel != null)
                {
                    // Null when no channel matches; the null-conditional turns that into a null
                    // name, which the next step treats like blank text and replaces with the
                    // fallback.
                    string localizedDisplayName = GetMatchingSlotChannel(localizedSlotsDefinitionsModel, slot, slotChannelModel.Id)?.ParameterValueName;

                    // Fallback is not localized (e.g. if configname only) because in this case it's generated in the same way like as here for the configuration service localized models.
                    DisplayName = !string.IsNullOrWhiteSpace(localizedDisplayName) ? localizedDisplayName : slotChannelModel.ParameterValueName;
                }
                else
                {
                    Log.Debug($"Getting localized name failed for type {nameof(slotHost)} ({slotHost.GetType()}).");
                }
            }
        }

        private async Task<IPackageSlotsDefinitionsModel> GetLocalizedSlotsDefinitions(ILocalizationService localizationService, ISlotHostModel slotHost, IRepository repository)
        {
            // Components carry their slot definitions directly in their localized package
            // component model.
            if (slotHost is IComponentModelBase componentModel)
            {
                return (await localizationService.GetPackageComponentModelAsync(componentModel))?.SlotsDefinitions;
            }

            // A sub-device's definitions come from its parent physical device's package, which is
            // looked up through the repository.
            if (slotHost is ISubDeviceModel subDeviceModel)
            {
                IPhysicalDeviceModel physicalDeviceModel = repository.GetParent<IPhysicalDeviceModel>(subDeviceModel);
                if (physicalDeviceModel != null)
                {
                    // Each null-conditional link turns a missing model, feature block or
                    // definition set into null instead of an exception.
                    return (await localizationService.GetPackageDeviceModelAsync(physicalDeviceModel.PackageId))?.CrossDeviceFeatures?.DeviceFeatures?.SlotDefinitions;
                }
            }

            // Reached for other host kinds and for a sub-device that has no parent physical
            // device.
            return null;
        }

        /// <summary>
        /// Tries three cases in order: the channel inside the matched slot itself; for a singleton
        /// slot, the channels of every merged slot that contains it; and for a merged slot, the
        /// channels of all plain slots.
        /// </summary>
        private IPackageSlotChannelModel GetMatchingSlotChannel(IPackageSlotsDefinitionsModel localizedSlotsDefinitionsModel, ISlotModelBase originSlot, string channelId)
        {
            // The first slot with an equal Id wins, so a duplicated slot id resolves to its first
            // occurrence.
            IPackageSlotModelBase matchingSlotDef = localizedSlotsDefinitionsModel.FindSlots().FirstOrDefault(slotDef => slotDef.Id.Equals(originSlot.Id));
            if (matchingSlotDef != null)
            {
                // Find localized channel in channels of the matching slot
                IPackageSlotChannelModel matchingChannelDef = matchingSlotDef.SlotChannels.FirstOrDefault(channel => channel.Id.Equals(channelId));

                if (matchingChannelDef != null)
                {
                    return matchingChannelDef;
                }
                else if (matchingSlotDef is IPackageSlotModel singletonSlot)
                {
                    // Search in channels of merged slot, if the SlotDef is a SingletonSlot
                    IPackageMergedSlotModel[] mergedSlots = localizedSlotsDefinitionsModel.MergedSlots.Where(merSlot => merSlot.ContainedSlots.Any(conSlot => conSlot.Id.Equals(singletonSlot.Id))).ToArray();

                    if (mergedSlots != null)
                    {
                        IPackageSlotChannelModel[] mergedChannelDef = mergedSlots.SelectMany(merSlot => merSlot.SlotChannels).ToArray();

                        if (mergedChannelDef != null)
                        {
                            // Example: if channel B is absent from singleton slot S but present in
                            // a merged slot containing S, that merged slot's B is returned; among
                            // several matches the first wins.
                            return mergedChannelDef.FirstOrDefault(mergedChannel => mergedChannel.Id.Equals(channelId));
                        }
                    }
                }
                else if (matchingSlotDef is IPackageMergedSlotModel) // Search a SlotDef (from a MergedSlot)
                {
                    IPackageSlotChannelModel[] matchingChannelDefs = localizedSlotsDefinitionsModel.Slots.SelectMany(slot => slot.SlotChannels).ToArray();

                    if (matchingChannelDefs != null)
                    {
                        return matchingChannelDefs.FirstOrDefault(mergedChannel => mergedChannel.Id.Equals(channelId));
                    }
                }
            }

            // Reached when no slot matches the id, or when the matched slot is of neither the
            // singleton nor the merged kind.
            return null;
        }

        #endregion //Init Helper
    }
}
