namespace Selsatia.Sollemex.Core.Contracts.Device.Credentials
{
    /// <summary>
    /// Result of validating credentials; WrongSyntax means the text could not be read at all.
    /// </summary>
    public enum DeviceCredentialsResult
    {
        WrongSyntax,

        /// <summary>
        /// The result of a validation if the calculated checksum was not matching the expected with that of the provided checksum.
        /// </summary>
        WrongDevice,

        /// <summary>
        /// The result of a successful validation.
        /// </summary>
        Success,
        Invalid,
        UnknownDeviceType,
        NoCertificate
    }
}
