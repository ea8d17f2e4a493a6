namespace Selsatia.Sollemex.Modules.KNXDataPoint.Helper
{
    using System.Globalization;

    using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;
    using Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces;

    /// <summary>
    /// Converts group address 
    /// </summary>
    public class GroupAddressStyleConverter : IGroupAddressStyleConverter
    {
        /// <summary>
        /// Right bit shifting of two level group address (removing the sub group bits)
        /// </summary>
        private const ushort TwoLevelMainRangeShift = 11;

        /// <summary>
        /// Bit mask for last 11 bits
        /// </summary>
        private const ushort TwoLevelSubRangeMask = 2047;

        /// <summary>
        /// Right bit shifting of three level group address (removing middle and sub group bits)
        /// </summary>
        private const ushort ThreeLevelMainRangeShift = 11;

        /// <summary>
        /// Right bit shifting of three level group address (removing sub group bits)
        /// </summary>
        private const ushort ThreeLevelMiddleRangeShift = 8;

        /// <summary>
        /// Bit mask for the middle group part
        /// We take (8th - 10th bit) so we have 3 bits 111 -> 7
        /// </summary>
        private const ushort ThreeLevelMiddleRangeMask = 7;

        /// <summary>
        /// Bit mask for last 8 bits
        /// </summary>
        private const ushort ThreeLevelSubRangeMask = 255;

        /// <summary>
        /// Initializes a new instance of the <see cref="GroupAddressStyleConverter"/> class.
        /// </summary>
        public GroupAddressStyleConverter()
        {
            // Three-level text is the default until a caller sets another style.
            this.GroupAddressStyle = GroupAddressStyleEnum.ThreeLevel;
        }

        /// <summary>
        /// Gets or sets the group address style.
        /// </summary>
        public GroupAddressStyleEnum GroupAddressStyle { get; set; }

        /// <summary>
        /// Gets the styled group address.
        /// </summary>
        /// <param name="groupAddress">The two byte group address as int value.</param>
        /// <returns>
        /// A string that represents the group address.
        /// </returns>
        public string GetStyledGroupAddress(ushort groupAddress)
        {
            // Address 0 is shown as an empty string in every style, never as "0", "0/0" or
            // "0/0/0".
            if (groupAddress == 0)
            {
                return string.Empty;
            }

            switch (this.GroupAddressStyle)
            {
                case GroupAddressStyleEnum.OneLevel:
                    return groupAddress.ToString(CultureInfo.InvariantCulture);
                case GroupAddressStyleEnum.TwoLevel:
                    return this.ConvertToTwoLevel(groupAddress);
                case GroupAddressStyleEnum.ThreeLevel:
                    return this.ConvertToThreeLevel(groupAddress);
                default:
                    // An enum value outside the three known styles yields this message text
                    // instead of an exception, so it ends up wherever the address is shown.
                    return "No valid group address style.";
            }
        }

        /// <summary>
        /// Three level address conversion
        /// </summary>
        /// <param name="groupAddress">The group address.</param>
        /// <returns>Address in <sub>main group</sub>/<sub>middle group</sub>/<sub>subgroup</sub> as a string</returns>
        private string ConvertToThreeLevel(ushort groupAddress)
        {
            // Bits 0-7 give the subgroup, range 0-255. For example, 2565 (0x0A05) gives 5.
            var position = groupAddress & ThreeLevelSubRangeMask;
            // Bits 8-10 give the middle group, range 0-7. For example, 2565 >> 8 = 10, and 10 & 7
            // = 2.
            var subRange = (groupAddress >> ThreeLevelMiddleRangeShift) & ThreeLevelMiddleRangeMask;
            // Bits 11-15 give the main group, range 0-31, because a ushort has only 5 bits above
            // bit 10. For example, 2565 >> 11 = 1, so the result is "1/2/5".
            var mainRange = groupAddress >> ThreeLevelMainRangeShift;

            return string.Format("{0}/{1}/{2}", mainRange, subRange, position);
        }

        /// <summary>
        /// Two level address conversion
        /// </summary>
        /// <param name="groupAddress">The group address.</param>
        /// <returns>Address in <sub>main group</sub>/<sub>subgroup</sub> as a string</returns>
        private string ConvertToTwoLevel(ushort groupAddress)
        {
            // The low 11 bits give the subgroup, range 0-2047. For example, 2565 & 2047 = 517.
            var position = groupAddress & TwoLevelSubRangeMask;
            // The top 5 bits give the main group, range 0-31. For example, 2565 gives "1/517".
            var mainRange = groupAddress >> TwoLevelMainRangeShift;
            return string.Format("{0}/{1}", mainRange, position);
        }
    }
}
