/*
 * Collects a device's validation outcome as a flag set that the setters only OR into and never
 * clear. Failure is false only when the set equals Online alone. LocalizedError picks a single
 * message in the order Maintenance, FirmwareMismatch, then Offline.
 */
using System.Text;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.FirmwareUpdate;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Properties;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.Interfaces;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate
{
    using Resources = Selsatia.Sollemex.Modules.SelsatiaDevice.Properties.Resources;

    internal class FirmwareUpdateValidationResult : IFirmwareUpdateValidationResult
    {
        /// <summary>
        /// ORing Offline into the default value leaves the flags unchanged, so a new result counts
        /// as offline and as a failure until SetIsFound is called.
        /// </summary>
        public FirmwareUpdateValidationResult()
        {
            SetFlags(FirmwareUpdateValidationResultErrorReasonEnum.Offline);
        }

        public bool Failure
        {
            get
            {
                // Success means exactly the Online flag and nothing else, so Online combined
                // with any other flag still counts as a failure.
                return !ResultFlags.Equals(FirmwareUpdateValidationResultErrorReasonEnum.Online);
            }
        }

        public string LocalizedError
        {
            get
            {
                // Order decides the message: Online with Maintenance and FirmwareMismatch gives
                // the still-running text. Online alone matches none of the checks and returns an
                // empty string.
                if (ItIs(FirmwareUpdateValidationResultErrorReasonEnum.Maintenance))
                    return Resources.FirmwareUpdateStillRunning;

                if (ItIs(FirmwareUpdateValidationResultErrorReasonEnum.FirmwareMismatch))
                    return Resources.FirmwareUpdateExecutedButUnexpectedFirmwareVersion;

                if (ItIs(FirmwareUpdateValidationResultErrorReasonEnum.Offline))
                    return Resources.FirmwareUpdateConnectToDeviceDirectlyHint;

                return string.Empty;
            }
        }

        private FirmwareUpdateValidationResultErrorReasonEnum ResultFlags { get; set; }

        public void SetIsFound()
        {
            SetFlags(FirmwareUpdateValidationResultErrorReasonEnum.Online);
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            // Returns the enum's text for the combined flags followed by a line break.
            sb.AppendLine(ResultFlags.ToString());
            return sb.ToString();
        }

        public void SetIsInMaintenance()
        {
            SetFlags(FirmwareUpdateValidationResultErrorReasonEnum.Maintenance);
        }

        /// <summary>
        /// Calling it with no flags changes nothing. Because flags can't be removed, calling
        /// SetIsFound after SetIsInMaintenance keeps both flags and Failure stays true.
        /// </summary>
        public void SetFlags(params FirmwareUpdateValidationResultErrorReasonEnum[] flags)
        {
            flags.ForEach(f =>
            {
                ResultFlags |= f;
            });
        }

        public bool ItIs(FirmwareUpdateValidationResultErrorReasonEnum value)
        {
            // Offline is zero, so a bitwise AND test would always be false; instead XOR checks that
            // no flag is set at all.
            if (value.Equals(FirmwareUpdateValidationResultErrorReasonEnum.Offline))
                return (ResultFlags ^ value) == default(FirmwareUpdateValidationResultErrorReasonEnum);

            return (ResultFlags & value) != default(FirmwareUpdateValidationResultErrorReasonEnum);
        }
    }
}
