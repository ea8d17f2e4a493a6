/*
 * Builds a lookup of device interaction hints keyed by enum value, parsing each raw hint's name
 * with the type converter for DeviceHintEnum. A null input yields an empty dictionary. When two
 * hints parse to the same key, the first one wins and later ones are dropped without any log.
 */
using System.Collections.Generic;
using System.ComponentModel;

using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Factories
{
    public class DeviceIntreactionHintFactory : IDeviceIntreactionHintFactory
    {
        /// <summary>
        /// This converter is created once and shared by every name that Create parses.
        /// </summary>
        private static readonly TypeConverter DeviceInteractionHintConverter =
            TypeDescriptor.GetConverter(typeof(DeviceHintEnum));

        public IDictionary<DeviceHintEnum, IPackageDeviceInteractionHint> Create(
            params RawObvobexDeviceDefinitionModel.DeviceInteractionHint[] hintModels)
        {
            IDictionary<DeviceHintEnum, IPackageDeviceInteractionHint> hints =
                new Dictionary<DeviceHintEnum, IPackageDeviceInteractionHint>();

            foreach (var model in hintModels ?? new RawObvobexDeviceDefinitionModel.DeviceInteractionHint[0])
            {
                // The as-cast gives null when the converted result is not a DeviceHintEnum, and
                // the check below skips such hints.
                var key = DeviceInteractionHintConverter.ConvertFromInvariantString(model.Name) as DeviceHintEnum?;
                var alreadyContainsKey = key.HasValue && hints.ContainsKey(key.Value);
                if (key != null && !alreadyContainsKey)
                {
                    // A missing Available value falls back to the default of its type.
                    hints.Add(key.Value, new PackageDeviceInteractionHint()
                    {
                        Available = model.Available ?? default,
                        Title = model.Title,
                        Value = model.Value,
                    });
                }
            }

            return hints;
        }
    }
}
