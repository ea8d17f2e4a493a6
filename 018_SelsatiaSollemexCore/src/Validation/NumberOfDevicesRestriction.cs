/*
 * Limits how many devices of each type group a project can hold. Each group lists its device
 * types, a maximum and a message builder. The NoMaxNumberOfDeviceRestictions feature toggle picks
 * the development table, which raises some maximums to 1000, over the released one. Both Validate
 * overloads pass ValidateTypeRestriction a counting delegate and a delegate that turns the count
 * into the value compared with the maximum. Unknown device types fail unless the toggle is on.
 */
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Universal.FeatureToggles;
using Selsatia.Sollemex.Universal.Logging;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using API = Selsatia.Sollemex.Core.Contracts;

namespace Selsatia.Sollemex.Core.Validation
{
    using Resources = Selsatia.Sollemex.Resources.Resources;
    public class NumberOfDevicesRestriction : API.Validation.IDeviceRestriction, API.Validation.IProjectTemplateDeviceRestriction
    {
        private readonly IRestrictionResultFactory restrictionResult;
        /// <summary>
        /// The repository is built on first access to Value, which only the location-only Validate
        /// triggers.
        /// </summary>
        private readonly Lazy<IRepository> readonlyRepository;

        /// <summary>
        /// One row of a limit table: device types sharing a limit, the maximum count and a builder
        /// that receives the device and the maximum and returns the message shown when the limit is
        /// exceeded.
        /// </summary>
        private class DeviceRestriction
        {
            public string TypeGroup { get; set; }
            public IEnumerable<string> Types { get; set; }
            public int Maximum { get; set; }
            public Func<IPackageDeviceModel, int, string> MessageCreator { get; set; }
        }

        private readonly static ILog Log = EnUsLogManager.GetLogger(typeof(NumberOfDevicesRestriction));

        /// <summary>
        /// Keyed by TypeGroup, so ToDictionary throws if two rows share a group name; a type listed
        /// in several groups is held to the smallest of their maximums.
        /// </summary>
        private readonly static IDictionary<string, DeviceRestriction> ReleasedDeviceRestrictions = new[] {
                        new DeviceRestriction() { TypeGroup = "default", Types = new[] { "GILOMOKX01" }, Maximum = 5, MessageCreator = (deviceInfo, max) => string.Format(Resources.MaximumCountOfDefaultDevicesReached , max) },
                        new DeviceRestriction() { TypeGroup = "visuserver", Types = new[] { "GIGSRVKX02", "GIGSRVKX03", "GIOSRVKX02", "GIOSRVKX03" }, Maximum = 1, MessageCreator = (deviceInfo, max) => string.Format(Resources.MaximumCountOfVisuDevicesReached2, max) },
                        new DeviceRestriction() { TypeGroup = "alarm", Types = new[] { "GIALRMKXIP" }, Maximum = 1, MessageCreator = (deviceInfo, max) => string.Format(Resources.MaximumCountOfAlarmDevicesReached , max) },
                        new DeviceRestriction() { TypeGroup = "doorcom", Types = new[] { "GIBDEVDC01" }, Maximum = 1, MessageCreator = (deviceInfo, max) => string.Format(Resources.MaximumCountOfDcsDevicesReached , max) },
                        new DeviceRestriction() { TypeGroup = "remote", Types = new[] { "GISDAIKX01", "GISDAIKX03", "ISSDAIKX01", "ISSDAIKX03" }, Maximum = 1, MessageCreator = (deviceInfo, max) => string.Format(Resources.MaximumCountOfS1DevicesReached , max) },
                        new DeviceRestriction() { TypeGroup = "visuclient", Types = new[] { "GIG1LXKXIP" }, Maximum = 50, MessageCreator = (deviceInfo, max) => string.Format(Resources.MaximumCountOfG1DevicesReached, max) }
            }.ToDictionary(entry => entry.TypeGroup, entry => entry);

        /// <summary>
        /// Same groups and types as the released table, but default, visuserver and visuclient go
        /// up to 1000 while alarm, doorcom and remote stay at 1.
        /// </summary>
        private readonly static IDictionary<string, DeviceRestriction> DevelopmentDeviceRestrictions = new[] {
                        new DeviceRestriction() { TypeGroup = "default", Types = new[] { "GILOMOKX01" }, Maximum = 1000, MessageCreator = (deviceInfo, max) => string.Format(Resources.MaximumCountOfDefaultDevicesReached , max) },
                        new DeviceRestriction() { TypeGroup = "visuserver", Types = new[] { "GIGSRVKX02", "GIGSRVKX03", "GIOSRVKX02", "GIOSRVKX03" }, Maximum = 1000, MessageCreator = (deviceInfo, max) => string.Format(Resources.MaximumCountOfVisuDevicesReached2, max) },
                        new DeviceRestriction() { TypeGroup = "alarm", Types = new[] { "GIALRMKXIP" }, Maximum = 1, MessageCreator = (deviceInfo, max) => string.Format(Resources.MaximumCountOfAlarmDevicesReached , max) },
                        new DeviceRestriction() { TypeGroup = "doorcom", Types = new[] { "GIBDEVDC01" }, Maximum = 1, MessageCreator = (deviceInfo, max) => string.Format(Resources.MaximumCountOfDcsDevicesReached , max) },
                        new DeviceRestriction() { TypeGroup = "remote", Types = new[] { "GISDAIKX01", "GISDAIKX03", "ISSDAIKX01", "ISSDAIKX03" }, Maximum = 1, MessageCreator = (deviceInfo, max) => string.Format(Resources.MaximumCountOfS1DevicesReached , max) },
                        new DeviceRestriction() { TypeGroup = "visuclient", Types = new[] { "GIG1LXKXIP" }, Maximum = 1000, MessageCreator = (deviceInfo, max) => string.Format(Resources.MaximumCountOfG1DevicesReached, max) }
            }.ToDictionary(entry => entry.TypeGroup, entry => entry);

        public NumberOfDevicesRestriction(IRestrictionResultFactory restrictionResult, IRepositoryFactory repositoryFactory)
        {
            this.restrictionResult = restrictionResult;
            // Passing the method group defers CreateRepository until readonlyRepository.Value is
            // first read.
            readonlyRepository = new Lazy<IRepository>(repositoryFactory.CreateRepository);
        }

        public API.Validation.IRestrictionResult Validate(IPackageDeviceModel device, API.Buildings.ILocationModel location)
        {
            // Counts every stored physical device whose type is in the chosen group, then adds one
            // for the device being added; with 5 default devices stored, 6 is compared with 5 and
            // the check fails.
            return ValidateTypeRestriction(device,
                   (deviceRestriction) => readonlyRepository.Value.GetAllServiceObjects().OfType<IPhysicalDeviceModel>().Count((usedDevice) => deviceRestriction.Types.Contains(usedDevice.Type)),
                   (currentAmount) => currentAmount + 1);
        }

        /// <summary>
        /// The located devices are counted without adding one, so the incoming device is expected
        /// among them; 5 default devices give 5 &lt;= 5, which passes.
        /// </summary>
        public API.Validation.IRestrictionResult Validate(IPackageDeviceModel device, API.Buildings.ILocationModel location, params IPackageData[] locatedDevices) => ValidateTypeRestriction(device,
                   (deviceRestriction) => locatedDevices.Count((usedDevice) =>
                                           deviceRestriction.Types.Contains(usedDevice.Type)
                                       ),
                   (currentAmount) => currentAmount);

        private API.Validation.IRestrictionResult ValidateTypeRestriction(IPackageDeviceModel device, Func<DeviceRestriction, int> evaluateDevicesAmount, Func<int, int> createComparisionValue)
        {
            // The toggle is read on every call rather than cached in this class, and only rows
            // that list the device's type are kept.
            var usedRestrictions = (FeatureToggle.Instance["NoMaxNumberOfDeviceRestictions"] ? DevelopmentDeviceRestrictions : ReleasedDeviceRestrictions)
                .Values.Where(restriction => restriction.Types.Contains(device.Type)).ToArray();
            if (usedRestrictions.Any())
            {
                // When the type falls into several groups, the group with the lowest maximum
                // applies, and ties go to the first one enumerated.
                var maximum = usedRestrictions.Min(restriction => restriction.Maximum);
                var usedRestriction = usedRestrictions.FirstOrDefault(restriction => restriction.Maximum == maximum);
                // The maximum comes from these same rows, so a matching row is always found here.
                if (usedRestriction != null)
                {
                    var foundDevicesAmount = evaluateDevicesAmount(usedRestriction);
                    // Reaching the maximum exactly still passes; only going over it is invalid.
                    if (createComparisionValue(foundDevicesAmount) <= usedRestriction.Maximum)
                    {
                        return restrictionResult.CreateValidRestrictionResult();
                    }
                    return restrictionResult.CreateInvalidRestrictionResult(usedRestriction.MessageCreator(device, usedRestriction.Maximum));
                }
            }
            // Reached only when the device type is in no group of the active table.
            Log.Warn($"The type {device.Type} is not listed in the usabel types.");
            // EX-2433: A clear information for the user
            if (!FeatureToggle.Instance["NoMaxNumberOfDeviceRestictions"])
            {
                // Without the toggle, an unknown type is rejected with a message naming the
                // device; with the toggle on, the device is accepted.
                return restrictionResult.CreateInvalidRestrictionResult(string.Format(Resources.MaximumReachedForUnknownDeviceType, device.Name));
            }
            return restrictionResult.CreateValidRestrictionResult();
        }
    }
}
