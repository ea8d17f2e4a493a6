/*
 * Reasons a firmware update validation can fail, combined as bit flags.
 */
using System;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate
{
    [Flags]
    public enum FirmwareUpdateValidationResultErrorReasonEnum
    {
        Offline = 0,
        Maintenance = 1 << 1,
        FirmwareMismatch = 1 << 2,
        Online = 1 << 3,
    }
}
