/*
 * Builds alarm-system channel models from channels described in a device package. CanCreate
 * accepts a channel only when its host is an alarm component or alarm subdevice and its type URN
 * is in the alarm channel URN set. Create then derives a logical name and indices, looks up a
 * localized package channel for the display name, and asks an injected creator, keyed by type URN,
 * for the concrete model. Defaults for stay-armed and both detector profiles come from the first
 * alarm component among the dependencies, and a contact name is set last. Localization tries the
 * alarm component first, then the package's alarm subdevice, then falls back to the original
 * channel.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Autofac.Features.Indexed;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Types;
using log4net;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Model.Channels
{
    /// <summary>
    /// Used to create channel models for alarm system.
    /// </summary>
    public class AlarmSystemChannelModelFactory : IChannelModelFactory
    {
        /// <summary>
        /// The log.
        /// </summary>
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(AlarmSystemChannelModelFactory));

        /// <summary>
        /// The channel model creators.
        /// </summary>
        private readonly IIndex<string, Func<IIdObject, IChannelInformation, IChannelModel>> createIndexedChannelModel;

        /// <summary>
        /// The name validator.
        /// </summary>
        private readonly IPropertyValidator nameValidator;

        /// <summary>
        /// The localization service.
        /// </summary>
        private readonly ILocalizationService localizationService;

        /// <summary>
        /// Initializes a new instance of the <see cref="AlarmSystemChannelModelFactory"/> class.
        /// </summary>
        /// <param name="createIndexedChannelModel">The channel model creators.</param>
        /// <param name="nameValidator">The channel name validator.</param>
        /// <param name="localizationService">The localization service.</param>
        public AlarmSystemChannelModelFactory(IIndex<string, Func<IIdObject, IChannelInformation, IChannelModel>> createIndexedChannelModel, IPropertyValidator nameValidator, ILocalizationService localizationService)
        {
            // The index maps each channel type URN to a delegate that builds the model from an id
            // and channel information.
            this.createIndexedChannelModel = createIndexedChannelModel;
            this.nameValidator = nameValidator;
            this.localizationService = localizationService;
        }

        /// <summary>
        /// Determines whether this instance can create.
        /// </summary>
        /// <param name="channel">the channel</param>
        /// <param name="channelHost">The host of the channel</param>
        /// <returns>
        ///   <c>true</c> if this instance can create; otherwise, <c>false</c>.
        /// </returns>
        public bool CanCreate(IPackageChannelModel channel, IServiceObject channelHost)
        {
            // Both conditions must hold, so a supported URN on any other host type is rejected.
            return (channelHost is IAlarmComponentModel || channelHost is IAlarmSystemSubDeviceModel) && AlarmSystemTypeUrns.ChannelUrns.Contains(channel.TypeUrn);
        }

        /// <summary>
        /// Creates a new channel based on the channel defined in the device package.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="parentUri">The parent URI.</param>
        /// <param name="index">The hardware index.</param>
        /// <param name="smartIndex">The index used in telegrams, a channel specifies a line, module and channel index in 3-part address.</param>
        /// <param name="calcualtedIndex">The calculated index based on already added channels.</param>
        /// <param name="calculatedObjedtId">The calculated object id.</param>
        /// <param name="existingNames">the list of existing names</param>
        /// <param name="dependencies">The dependencies.</param>
        /// <returns>The newly created channel</returns>
        public IChannelModel Create(IPackageChannelModel channel, string parentUri, int index, string smartIndex, int calcualtedIndex, int calculatedObjedtId, HashSet<string> existingNames, params IPackageModelBase[] dependencies)
        {
            // A null channel yields null rather than an exception, so callers must handle a null
            // result.
            if (channel == null)
            {
                return null;
            }

            // The template's first placeholder is filled with 1, so a template "Input-{0}" becomes
            // "Input-1" before the validator derives the logical name from it and the existing
            // names.
            var logicalName = this.nameValidator.CreateLogicalName(existingNames, string.Format(channel.LogicalNameTemplate, 1));
            // A positive object id from the package wins; otherwise the caller's calculated object
            // id is used.
            var objectId = channel.ObjectId > 0 ? channel.ObjectId : calculatedObjedtId;
            // An object id above zero is also used as the index, so ObjectId 0, calculated object
            // id 0 and channel Index 3 give 3, while object id 5 gives 5 whatever the Index is.
            var calculatedIndex = objectId > 0 ? objectId : (channel.Index > 0 ? channel.Index : calcualtedIndex);

            // we need to take the package channel from localization service to get channel display name in current language
            var localizedChannel = this.GetLocalizedOrDefaultModel(channel, dependencies);

            // Only the display name comes from the localized channel; all other values come from
            // the package channel as given.
            var channelInfo = new ChannelInformation(
                localizedChannel.Name,
                channel.TypeUrn,
                logicalName,
                channel.FieldType,
                channel.FieldHandlerName,
                channel.Enabled,
                channel.Visible,
                calculatedIndex,
                objectId,
                calcualtedIndex,
                channel.DefaultIcon,
                smartIndex);

            // The index must hold a creator for this type URN, which CanCreate checks against the
            // same URN set, so it should be called first.
            var model = this.createIndexedChannelModel[channel.TypeUrn].Invoke(IdObject.CreateNewId(parentUri, QualifiedName.Channels), channelInfo);

            // The null-conditional operator lets a null dependencies array pass, leaving no alarm
            // component and skipping the defaults.
            var alarmComponent = dependencies?.FirstOrDefault(
                                 dep => dep is IPackageAlarmComponentModel)
                             as IPackageAlarmComponentModel;
            if (alarmComponent != null)
            {
                // Each setter acts only on models that implement the matching interface, so their
                // order does not matter.
                SetDefaultStayArmed(model, alarmComponent);
                SetDefaultDetectorProfile1(model, alarmComponent);
                SetDefaultDetectorProfile2(model, alarmComponent);
            }

            // Runs even without an alarm component, because the contact name depends only on the
            // model itself.
            SetChannelContactName(model);
            return model;
        }

        /// <summary>
        /// Only models implementing IChannelContactNameAware receive a contact name.
        /// </summary>
        private static void SetChannelContactName(IChannelModel channelModel)
        {
            var channelContactNameAwareChannel = channelModel as IChannelContactNameAware;
            if (channelContactNameAwareChannel != null)
            {
                channelContactNameAwareChannel.ContactName = GetChannelContactName(channelModel);
            }
        }

        private static void SetDefaultStayArmed(IChannelModel channelModel, IPackageAlarmComponentModel alarmComponent)
        {
            var stayArmedChannel = channelModel as IStayArmedAware;
            if (stayArmedChannel != null)
            {
                // The component property "DefaultStayArmed" is read as a bool for channels that
                // support stay-armed.
                stayArmedChannel.StayArmed = alarmComponent.GetComponentProperty<bool>("DefaultStayArmed");
            }
        }

        private static void SetDefaultDetectorProfile1(IChannelModel channelModel, IPackageAlarmComponentModel alarmComponent)
        {
            var channelWithProfile = channelModel as IDetectorProfile1Aware;
            if (channelWithProfile != null)
            {
                // The component property "DefaultProfile1" is read as an int for channels that
                // support the first detector profile.
                channelWithProfile.DetectorProfile1 = alarmComponent.GetComponentProperty<int>("DefaultProfile1");
            }
        }

        private static void SetDefaultDetectorProfile2(IChannelModel channelModel, IPackageAlarmComponentModel alarmComponent)
        {
            var channelWithProfile = channelModel as IDetectorProfile2Aware;
            if (channelWithProfile != null)
            {
                // The component property "DefaultProfile2" is read as an int for channels that
                // support the second detector profile.
                channelWithProfile.DetectorProfile2 = alarmComponent.GetComponentProperty<int>("DefaultProfile2");
            }
        }

        private static string GetChannelContactName(IChannelModel channelModel)
        {
            // Input channels get "I", output channels "O", and any other channel gets no prefix.
            var prefix = (channelModel is IInputChannelModel ? "I" :
                          channelModel is IOutputChannelModel ? "O" :
                       string.Empty);
            // Takes the text after the last hyphen, so an input channel named "Input-3" gets "I3";
            // a name without a hyphen is used whole.
            return prefix + channelModel.LogicalName.Split('-').Last();
        }

        /// <summary>
        /// Returns the first localized match found, in the order alarm component, then device
        /// package alarm subdevice, then the unchanged original channel.
        /// </summary>
        private IPackageChannelModel GetLocalizedOrDefaultModel(IPackageChannelModel originChannel, params IPackageModelBase[] dependencies)
        {
            // The same alarm component rule as in Create applies: the first dependency of that
            // type is used.
            var alarmComponent = dependencies?.FirstOrDefault(dependency => dependency is IPackageAlarmComponentModel) as IPackageAlarmComponentModel;
            if (alarmComponent != null)
            {
                var localizedAlarmComponent = this.localizationService.GetPackageAlarmComponentModel(alarmComponent);
                if (localizedAlarmComponent != null)
                {
                    var channels = localizedAlarmComponent.GetChannel(originChannel.TypeUrn)?.ToArray() ?? null;
                    if (channels != null)
                    {
                        // Prefers the localized channel with the same Index and falls back to the
                        // first channel of that type URN.
                        var preferredLocalizedChannel = channels.FirstOrDefault(
                            channel => originChannel.Index.Equals(channel?.Index))
                            ?? channels.FirstOrDefault();
                        if (preferredLocalizedChannel != null)
                        {
                            return preferredLocalizedChannel;
                        }
                    }
                }
            }

            // The second lookup uses the package id of the original channel.
            var siren = this.localizationService.GetPackageDeviceModelWithDevicePackageDefaults(originChannel.PackageId);
            if (siren != null)
            {
                // Only the first subdevice whose system type is Alarm is searched.
                var alarmSubDevice = siren.SubDevices.FirstOrDefault(
                    subDevice =>
                        subDevice.SystemType == SystemTypeEnum.Alarm);
                if (alarmSubDevice != null)
                {
                    // A channel with a null TypeUrn counts as a non-match instead of throwing.
                    var channels = alarmSubDevice.Channels.Where(
                        channel =>
                            channel.TypeUrn?.Equals(originChannel.TypeUrn) ?? false)?.ToArray();
                    if(channels != null)
                    {
                        // If no channel has the same Index, the subdevice's own lookup by type URN
                        // picks the channel.
                        var preferredLocalizedChannel = channels.FirstOrDefault(channel => originChannel.Index.Equals(channel?.Index))
                            ?? alarmSubDevice.GetChannel(originChannel.TypeUrn);
                        if (preferredLocalizedChannel != null)
                        {
                            return preferredLocalizedChannel;
                        }
                    }
                }
            }

            // The warning only records the miss; the unlocalized original is still returned, so
            // Create goes on with the package's own name.
            Log.Warn($"Unable to find localization for {originChannel.Name} in {originChannel.PackageId}.");
            return originChannel;
        }
    }
}
