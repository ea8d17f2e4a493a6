namespace Selsatia.Sollemex.Core.Contracts.Licensing
{
    /// <summary>
    /// Describes the validity of a license.
    /// </summary>
    public enum LicensingValidityType
    {
        /// <summary>
        /// The status is undefined.
        /// </summary>
        Undefined = 0,

        /// <summary>
        /// The validity refers to a certain date in the future.
        /// </summary>
        ValidTo = 1,

        /// <summary>
        /// The validity is unlimited.
        /// </summary>
        Unlimited = 2
    }
}
