using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Selsatia.Sollemex.Universal.Parser
{
    /// <summary>
    /// Wraps a 16-bit group address packed as main (5 bits) | middle (3 bits) | sub (8 bits). In
    /// two-level form, main (5 bits) | sub (11 bits). Address 0 is rejected by every public
    /// constructor and is used only as the empty or invalid value.
    /// </summary>
    public struct GroupAddressValue : IEquatable<GroupAddressValue>, IFormattable
    {
        #region Constructors and Destructors

        /// <suppmary>
        /// Creates a group address based on 16 bit value
        /// </suppmary>
        /// <param name="address">
        /// The address as 16 bit value
        /// </param>
        public GroupAddressValue(ushort address)
        {
            ValidateAddressRange(address);
            this.address = address;
        }

        /// <suppmary>
        /// Creates a group address instance refering to an three level group address based on the given parts.
        /// </suppmary>
        /// <param name="mainPart">
        /// The main part within the range 0...31
        /// </param>
        /// <param name="middlePart">
        /// The middle part within the range 0...7
        /// </param>
        /// <param name="subPart">
        /// The sub part within the range 0...255
        /// </param>
        public GroupAddressValue(ushort mainPart, ushort middlePart, ushort subPart)
        {
            if (mainPart > 31)
            {
                throw new ArgumentOutOfRangeException("mainPart", "main must be in range of 0...15");
            }

            if (middlePart > 7)
            {
                throw new ArgumentOutOfRangeException("middlePart", "middle must be in range of 0...7");
            }

            if (subPart > 255)
            {
                throw new ArgumentOutOfRangeException("subPart", "sub must be in range of 0...255");
            }

            // Packing example: 1/2/3 gives (1 << 11) | (2 << 8) | 3 = 2048 + 512 + 3 = 2563.
            this.address = (ushort)((mainPart << 11)
                | (middlePart << 8)
                | (subPart << 0));

            // Every part may be 0 on its own, but all of them together would give address 0, which
            // is reserved.
            if (this.address == 0)
            {
                throw new ArgumentOutOfRangeException("subPart", "main/middle/sub result in group address 0");
            }
        }

        /// <suppmary>
        /// Creates a group address instance refering to an two level group address based on the given parts.
        /// </suppmary>
        /// <param name="mainPart">
        /// The main part within the range 0...31
        /// </param>
        /// <param name="subPart">
        /// The sub part within the range 0...2047
        /// </param>
        public GroupAddressValue(ushort mainPart, ushort subPart)
        {
            if (mainPart > 31)
            {
                throw new ArgumentOutOfRangeException("mainPart", "main must be in range of 0...15");
            }

            if (subPart > 2047)
            {
                throw new ArgumentOutOfRangeException("subPart", "sub must be in range of 0...2047");
            }

            // Packing example: 1/5 gives (1 << 11) | 5 = 2048 + 5 = 2053.
            this.address = (ushort)((mainPart << 11)
                | (subPart << 0));

            if (this.address == 0)
            {
                throw new ArgumentOutOfRangeException("subPart", "main/sub result in group address 0");
            }
        }

        /// <suppmary>
        /// Creates a group address based on an two level or three level string
        /// </suppmary>
        /// <param name="addressString">
        /// The address as two level (220/1712) or three level (23/4/28) string 
        /// </param>
        public GroupAddressValue(string addressString)
            : this(addressString, true)
        {
        }

        /// <suppmary>
        /// Creates a group address based on an two level or three level string
        /// </suppmary>
        /// <param name="addressString">
        /// The address as two level (220/1712) or three level (23/4/28) string 
        /// </param>
        /// <param name="withErrorException">
        /// If <see langword="true" /> the method will throw an exception if the given string is not valid
        /// otherwise the method will not fail on invalid strings and simple set <see cref="GroupAddressValue.Address" /> to 0
        /// </param>
        private GroupAddressValue(string addressString, bool withErrorException)
        {
            // Trim throws on a null string, so both Parse and TryParse require a non-null
            // argument.
            addressString = addressString.Trim();
            //
            // set to invalid group address (outside of output range 1...65535)
            // needed for valid exceptions
            //
            this.address = 0;

            ushort a;
            // A plain number is tried first, so "2563" is read as the raw 16-bit value rather than
            // as a level notation.
            if (!ushort.TryParse(addressString, out a))
            {
                // The two-level pattern is tested before the three-level one. The two patterns
                // cannot match the same string, because one needs exactly one separator run and
                // the other two.
                if (SRegexTwoLevelInput.IsMatch(addressString))
                {
                    Match match = SRegexTwoLevelInput.Match(addressString);

                    // If any part is out of range, the failed TryParse has left a at 0. That 0
                    // then either throws in ValidateAddressRange or becomes the stored invalid
                    // value.
                    ushort main;
                    ushort sub;
                    if (ushort.TryParse(match.Groups["main"].Value, out main) &&
                        main <= 31 &&
                        ushort.TryParse(match.Groups["sub"].Value, out sub) &&
                        sub <= 2047)
                    {
                        // Example: "1/5" gives (1 << 11) | 5 = 2053.
                        a = (ushort)((main << 11) | (sub << 0));
                    }
                }
                else if (SRegexThreeLevelInput.IsMatch(addressString))
                {
                    Match match = SRegexThreeLevelInput.Match(addressString);

                    ushort main;
                    ushort middle;
                    ushort sub;
                    if (ushort.TryParse(match.Groups["main"].Value, out main) &&
                        main <= 31 &&
                        ushort.TryParse(match.Groups["middle"].Value, out middle) &&
                        middle <= 7 &&
                        ushort.TryParse(match.Groups["sub"].Value, out sub) &&
                        sub <= 255)
                    {
                        // Example: "23/4/28" gives (23 << 11) | (4 << 8) | 28 = 47104 + 1024 + 28
                        // = 48156.
                        a = (ushort)((main << 11) | (middle << 8) | (sub << 0));
                    }
                }
                else if (withErrorException)
                {
                    throw new ArgumentOutOfRangeException(
                        "addressString", string.Format("The given string '{0}' is not valid", addressString));
                }
            }

            // Without exceptions, every invalid or zero input ends up stored as address 0.
            if (withErrorException)
            {
                ValidateAddressRange(a);
            }
            this.address = a;
        }

        #endregion

        #region Static Fields

        /// <summary>
        /// The default struct value has address 0, which no public constructor accepts, so Empty is
        /// distinguishable from every valid address.
        /// </summary>
        public static GroupAddressValue Empty
        {
            get { return new GroupAddressValue(); }
        }

        #endregion

        #region Static Fields and Constants

        /// <summary>
        /// Parts may be separated by one or more whitespace, slash, underscore, comma, hyphen,
        /// semicolon or tab characters, mixed freely. The '|' inside the character class is matched
        /// literally as well. Each part must be decimal digits only.
        /// </summary>
        private static readonly Regex SRegexThreeLevelInput =
            new Regex(@"^(?<main>\d+)[\s|\x2f|\x5f|,|\x2d|;|\x09]+(?<middle>\d+)[\s|\x2f|\x5f|,|\x2d|;|\x09]+(?<sub>\d+)$",
                      RegexOptions.IgnoreCase |
                      RegexOptions.Compiled |
                      RegexOptions.Singleline | RegexOptions.CultureInvariant);

        private static readonly Regex SRegexTwoLevelInput =
            new Regex(@"^(?<main>\d+)[\s|\x2f|\x5f|,|\x2d|;|\x09]+(?<sub>\d+)$",
                      RegexOptions.IgnoreCase |
                      RegexOptions.Compiled |
                      RegexOptions.Singleline | RegexOptions.CultureInvariant);

        #endregion

        #region Fields

        readonly ushort address;

        #endregion

        #region Public Properties

        public ushort Address
        {
            get { return this.address; }
        }

        public ushort MainGroupAddress
        {
            // Bits 11 to 15. Example: 2563 >> 11 = 1.
            get { return (ushort)((this.address >> 11) & 0x1f); }
        }

        public ushort MiddleGroupAddress
        {
            // Bits 8 to 10. Example: (2563 >> 8) & 7 = 2.
            get { return (ushort)((this.address >> 8) & 0x7); }
        }

        /// <summary>
        /// Low 8 bits. Example: 2563 &amp; 0xff = 3.
        /// </summary>
        public ushort ThreeLevelSubGroupAddress
        {
            get { return (ushort)(this.address & 0xff); }
        }

        public ushort TwoLevelSubGroupAddress
        {
            // Low 11 bits, used when the address is read in two-level form. Example: 2563 & 0x7ff
            // = 515.
            get { return (ushort)(this.address & 0x7ff); }
        }

        #endregion

        #region Public Methods and Operators

        /// <suppmary>
        /// Creates a group address based on an two level or three level string
        /// </suppmary>
        /// <param name="addressString">
        /// The address as two level (220/1712) or three level (23/4/28) string 
        /// </param>
        public static GroupAddressValue Parse(string addressString)
        {
            return new GroupAddressValue(addressString);
        }

        /// <summary>
        /// Invalid input yields the Empty value (address 0) and false. An empty string is no
        /// address: it yields Empty and true.
        /// </summary>
        public static bool TryParse(string addressString, out GroupAddressValue result)
        {
            result = new GroupAddressValue(addressString, false);
            return result.address != 0 || addressString.Length == 0;
        }

        /// <suppmary>
        /// Compare operator
        /// </suppmary>
        /// <param name="left">
        /// The left.
        /// </param>
        /// <param name="right">
        /// The right.
        /// </param>
        /// <returns>
        /// True if both are logically equal
        /// </returns>
        public static bool operator ==(GroupAddressValue left, GroupAddressValue right)
        {
            return left.Equals(right);
        }

        /// <suppmary>
        /// Greater than operator
        /// </suppmary>
        /// <param name="left">
        /// The left.
        /// </param>
        /// <param name="right">
        /// The right.
        /// </param>
        /// <returns>
        /// True if left is greater than right
        /// </returns>
        public static bool operator >(GroupAddressValue left, GroupAddressValue right)
        {
            // Ordering compares the raw 16-bit value, which equals ordering by main, then middle,
            // then sub.
            return left.address > right.address;
        }

        /// <suppmary>
        /// Greater than or equal to operator
        /// </suppmary>
        /// <param name="left">
        /// The left.
        /// </param>
        /// <param name="right">
        /// The right.
        /// </param>
        /// <returns>
        /// True if left is greater than or equal to right
        /// </returns>
        public static bool operator >=(GroupAddressValue left, GroupAddressValue right)
        {
            return left.address >= right.address;
        }

        /// <suppmary>
        /// Not equal operator
        /// </suppmary>
        /// <param name="left">
        /// The left.
        /// </param>
        /// <param name="right">
        /// The right.
        /// </param>
        /// <returns>
        /// True if left and right are not equal
        /// </returns>
        public static bool operator !=(GroupAddressValue left, GroupAddressValue right)
        {
            return !left.Equals(right);
        }

        /// <suppmary>
        /// Less than operator
        /// </suppmary>
        /// <param name="left">
        /// The left.
        /// </param>
        /// <param name="right">
        /// The right.
        /// </param>
        /// <returns>
        /// True if left is less than right
        /// </returns>
        public static bool operator <(GroupAddressValue left, GroupAddressValue right)
        {
            return left.address < right.address;
        }

        /// <suppmary>
        /// Less than or equal to operator
        /// </suppmary>
        /// <param name="left">
        /// The left.
        /// </param>
        /// <param name="right">
        /// The right.
        /// </param>
        /// <returns>
        /// True if left is less than or equal to right
        /// </returns>
        public static bool operator <=(GroupAddressValue left, GroupAddressValue right)
        {
            return left.address <= right.address;
        }

        public bool Equals(GroupAddressValue other)
        {
            return other.address == this.address;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }
            // Requires the exact struct type, so a boxed ushort with the same number is not equal.
            if (obj.GetType() != typeof(GroupAddressValue))
            {
                return false;
            }
            return this.Equals((GroupAddressValue)obj);
        }

        public override int GetHashCode()
        {
            return this.address.GetHashCode();
        }

        /// <summary>
        /// Both bounds are inclusive.
        /// </summary>
        public bool IsInRange(ushort start, ushort end)
        {
            if (this.address >= start && this.address <= end)
            {
                return true;
            }

            return false;
        }

        public bool IsThreeLevelGroupAddressString(string addressString)
        {
            return SRegexThreeLevelInput.IsMatch(addressString.Trim());
        }

        public override string ToString()
        {
            return this.address.ToString(CultureInfo.InvariantCulture);
        }

        /// <param name="format">
        /// The format can be:
        /// G3  : three level format
        /// G2  : two level format
        /// G1  : numeric format (0x7fff)
        /// </param>
        public string ToString(string format)
        {
            if (format == null)
            {
                return ToString();
            }

            // The format names are case-sensitive. Any other non-null format throws.
            switch (format)
            {
                case "G3":
                    // No mask is needed on the main part, because a ushort shifted right by 11 has
                    // only 5 bits left. Example: 2563 formats as "1/2/3".
                    return string.Format("{0}/{1}/{2}", (this.address >> 11), (this.address >> 8) & 0x07, this.address & 0xff);
                case "G2":
                    // Example: 2563 formats as "1/515".
                    return string.Format("{0}/{1}", (this.address >> 11), this.address & 0x07ff);
                case "G1":
                    return string.Format("{0}", this.address);
            }

            throw new ArgumentException(string.Format("The format string '{0}' is not valid", format));
        }

        #endregion

        #region Interface Methods

        /// <summary>
        /// The provider is ignored, and the output is always plain decimal digits.
        /// </summary>
        public string ToString(string format, IFormatProvider formatProvider)
        {
            return this.ToString(format);
        }

        #endregion

        #region Methods

        static void ValidateAddressRange(ushort address)
        {
            //
            // 0x0000 is invalid (adr 0/0/0) because 0/0/0 is invalid
            //
            if (address == 0 || address > 0xffff)
                throw new ArgumentOutOfRangeException(
                    "address", string.Format("The address must be in range of 1...{0}", 0xffff));
        }

        #endregion
    }
}
