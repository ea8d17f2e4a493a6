/*
 * Base for validators that check string properties of alarm-system models against the maximum
 * string length the MCU supports, reporting any overrun at Info level with a truncation reason.
 * The base class decides whether validation runs at all: entities are only collected when the
 * device provider holds a physical device of the Alarm system type. Subclasses supply the entities
 * through GetEntitiesForValidationInternal and can use the two lookup helpers to find the alarm
 * physical device or its single alarm sub-device.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Properties;
using Selsatia.Sollemex.Universal;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Validator
{
    using Resources = Selsatia.Sollemex.Modules.AlarmSystem.Properties.Resources;
    public abstract class AlarmSystemLengthValidatorBase<TModel> : PropertyLengthValidationBase<TModel>
    {
        protected AlarmSystemLengthValidatorBase(INavigationService navigationService, IDevicesCollectionProvider deviceCollectionProvider) : base(navigationService)
        {
            DevicesCollectionProvider = deviceCollectionProvider;
        }

        protected IDevicesCollectionProvider DevicesCollectionProvider { get; }

        protected override string Reason => Resources.TruncatedForAs2Mcu;

        /// <summary>
        /// The limit is read from application settings on every access, so a changed setting
        /// applies to the next validation run.
        /// </summary>
        protected override int Length => Settings.Default.MaxMcuSupportedStringLength;

        protected override ErrorLevel ErrorLevel => ErrorLevel.Info;

        protected IPhysicalDeviceModel? GetDefaultPhysicalDevice() => DevicesCollectionProvider.GetPhysicalDeviceBy(
            pd => SystemTypeEnum.Alarm.Equals(pd.SystemType));

        /// <summary>
        /// Entities are validated only when a physical device of the Alarm
        /// system type exists. Otherwise the result is empty and nothing is reported.
        /// </summary>
        protected sealed override IEnumerable<TModel> GetEntitiesForValidation() => GetDefaultPhysicalDevice() is not null ? GetEntitiesForValidationInternal() : Array.Empty<TModel>();

        /// <summary>
        /// Called only after GetDefaultPhysicalDevice has found an Alarm device, so implementations
        /// can assume one exists.
        /// </summary>
        protected abstract IEnumerable<TModel> GetEntitiesForValidationInternal();

        /// <summary>
        /// Returns null when no Alarm device with an alarm sub-device is found; SingleOrDefault
        /// throws if more than one device pair, or more than one sub-device in Item2, is returned.
        /// </summary>
        protected ISubDeviceModel? GetDefaultSubDevice() => DevicesCollectionProvider
            .GetPhysicalDeviceWithSubDeviceBy<IAlarmSystemSubDeviceModel>(pd => SystemTypeEnum.Alarm.Equals(pd.SystemType), _ => true)
            ?.SingleOrDefault()?.Item2.SingleOrDefault();
    }
}
