namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.Interfaces
{
    public interface IFirmwareUpdateValidationResult
    {
        /// <summary>
        /// Set when the check did not succeed.
        /// </summary>
        bool Failure { get; }

        /// <summary>
        /// The text that tells the user why the check failed.
        /// </summary>
        string LocalizedError { get; }

        void SetFlags(params FirmwareUpdateValidationResultErrorReasonEnum[] flags);
        /// <summary>
        /// Tests whether the given reason flag is present.
        /// </summary>
        bool ItIs(FirmwareUpdateValidationResultErrorReasonEnum value);
    }
}
