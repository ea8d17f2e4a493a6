namespace Selsatia.Sollemex.Core.Contracts.Licensing
{
    /// <summary>
    /// Describes the status of a license.
    /// </summary>
    public enum LicensingStatusType
    {
        /// <summary>
        /// The status is undefined.
        /// </summary>
        Undefined = 0,

        /// <summary>
        /// The license ist valid with no usages.
        /// </summary>
        Unused = 1,

        /// <summary>
        /// The license is valid and has valid usages.
        /// </summary>
        Valid = 2,

        /// <summary>
        /// The license is expired and has valid usages.
        /// </summary>
        Expired = 3,

        /// <summary>
        /// The license is soon to be expired but has valid usages.
        /// </summary>
        SoonExpired = 4,

        /// <summary>
        /// The license is expired, has no validity and has expired usages.
        /// </summary>
        Invalid = 5,

        /// <summary>
        /// No license exists for it.
        /// </summary>
        NotExisting = 6,

        /// <summary>
        /// Nothing is counted against the license, so it has no limit.
        /// </summary>
        Unlimited = 7,

        /// <summary>
        /// The license is a trial.
        /// </summary>
        Trial = 8,
    }
}
