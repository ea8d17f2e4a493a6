namespace Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces
{
    using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;

    /// <summary>
    /// Provides a group address style
    /// </summary>
    public interface IGroupAddressStyleConverter
    {
        /// <summary>
        /// Gets or sets the group address style.
        /// </summary>
        /// <value>
        /// The group address style.
        /// </value>
        GroupAddressStyleEnum GroupAddressStyle { get; set; }

        /// <summary>
        /// Gets the styled group address.
        /// </summary>
        /// <param name="groupAddress">The two byte group address as int value.</param>
        /// <returns>A string that represents the group address.</returns>
        string GetStyledGroupAddress(ushort groupAddress);
    }
}
