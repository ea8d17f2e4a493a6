namespace Selsatia.Sollemex.Core.Contracts.Projects
{
    /// <summary>
    /// Naming style of group addresses
    /// </summary>
    public enum GroupAddressStyleEnum
    {
        /// <summary>
        /// Zero is the default, so unset settings use two-level addresses.
        /// </summary>
        TwoLevel = 0,
        ThreeLevel,
        Free,
        Combined
    }
}
