/*
 * Builds package device interaction hints keyed by DeviceHintEnum from raw hint entries of
 * RawObvobexDeviceDefinitionModel, passed as a params array.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package
{
    public interface IDeviceIntreactionHintFactory
    {
        IDictionary<DeviceHintEnum, IPackageDeviceInteractionHint> Create(params RawObvobexDeviceDefinitionModel.DeviceInteractionHint[] hintModels);
    }
}
