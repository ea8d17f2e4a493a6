/*
 * Immutable value type for a group address packed into 16 bits. In three-level form the main group
 * sits in bits 11–15, the middle group in bits 8–10 and the sub group in bits 0–7; in two-level
 * form the sub group takes bits 0–10. Values can be built from the raw number, from parts or from
 * text. The default value 0 doubles as Empty, and each validating path rejects it. Equality,
 * hashing and ordering use only the raw number, and formatting renders it back as three-, two- or
 * one-level text.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Selsatia.Service.Configuration.Knx
{
    public struct GroupAddressValue : IEquatable<GroupAddressValue>, IFormattable
    {
        /// <summary>
        /// Matches main, middle and sub digits separated by one or more characters from the class,
        /// such as '/' in 1/2/3, or spaces. The input must be trimmed first because of the anchors.
        /// </summary>
        private static readonly Regex SRegexThreeLevelInput = new Regex(@"^(?<main>\d+)[\s|\x2f|\x5f|,|\x2d|;|\x09]+(?<middle>\d+)[\s|\x2f|\x5f|,|\x2d|;|\x09]+(?<sub>\d+)$", RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.CultureInvariant);
        /// <summary>
        /// Two numbers with the same separators. It is tried before the three-level regex, and its
        /// anchors keep it from matching text with a third number.
        /// </summary>
        private static readonly Regex SRegexTwoLevelInput = new Regex(@"^(?<main>\d+)[\s|\x2f|\x5f|,|\x2d|;|\x09]+(?<sub>\d+)$", RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.CultureInvariant);

        private readonly UInt16 address;

        /// <summary>
        /// Accepts any raw value except 0.
        /// </summary>
        public GroupAddressValue(UInt16 address)
            : this()
        {
            ValidateAddressRange(address);

            this.address = address;
        }

        /// <summary>
        /// Packs the parts into one value. For example, 1, 2, 3 gives (1&lt;&lt;11)|(2&lt;&lt;8)|3
        /// = 2048+512+3 = 2563. Parts above 0x1F, 0x07 or 0xFF are rejected before packing, so
        /// their bits never overlap.
        /// </summary>
        public GroupAddressValue(UInt16 mainPart, UInt16 middlePart, UInt16 subPart) 
            : this()
        {
            if (mainPart > 0x1F)
            {
                throw new ArgumentOutOfRangeException("mainPart", "main must be in range of 0...15");
            }

            if (middlePart > 0x07)
            {
                throw new ArgumentOutOfRangeException("middlePart", "middle must be in range of 0...7");
            }

            if (subPart > 0xFF)
            {
                throw new ArgumentOutOfRangeException("subPart", "sub must be in range of 0...255");
            }

            this.address = (UInt16)((mainPart << 11) | (middlePart << 8) | subPart);
            // All-zero parts would equal Empty, so they are refused.
            if (this.address == 0)
            {
                throw new ArgumentOutOfRangeException("subPart", "main/middle/sub result in group address 0");
            }
        }

        /// <summary>
        /// Two-level form puts main in bits 11–15 and sub in the 11 low bits. For example, 1 and
        /// 515 gives 2048+515 = 2563, the same value as 1/2/3.
        /// </summary>
        public GroupAddressValue(UInt16 mainPart, UInt16 subPart)
            : this()
        {
            if (mainPart > 0x1F)
            {
                throw new ArgumentOutOfRangeException("mainPart", "main must be in range of 0...15");
            }

            if (subPart > 0x7FF)
            {
                throw new ArgumentOutOfRangeException("subPart", "sub must be in range of 0...2047");
            }

            this.address = (UInt16)((mainPart << 11) | subPart);
            if (this.address == 0)
            {
                throw new ArgumentOutOfRangeException("subPart", "main/sub result in group address 0");
            }
        }

        public GroupAddressValue(String addressString) 
            : this(addressString, true)
        {
        }

        /// <summary>
        /// Shared parser for the public string constructor, Parse and TryParse. It tries a plain
        /// decimal number first, then two-level text, then three-level text. Any failure leaves the
        /// address at 0. With withErrorException set, unmatched text throws at once, and any other
        /// 0 result, such as an out-of-range part or the text "0", is caught by
        /// ValidateAddressRange. Without it, the value simply becomes Empty.
        /// </summary>
        private GroupAddressValue(String addressString, Boolean withErrorException) 
            : this()
        {
            addressString = addressString.Trim();

            UInt16 address = 0;

            // A plain number needs no further work; the empty branch keeps the parsed value.
            if (UInt16.TryParse(addressString, out address))
            {
            }
            else if (SRegexTwoLevelInput.IsMatch(addressString))
            {
                Match match = SRegexTwoLevelInput.Match(addressString);
                UInt16 mainPart;
                UInt16 subPart;

                // A part out of range fails this check and leaves the address at 0 instead of
                // throwing here.
                if (UInt16.TryParse(match.Groups["main"].Value, out mainPart) && mainPart <= 0x1F &&
                    UInt16.TryParse(match.Groups["sub"].Value, out subPart) && subPart <= 0x7FF)
                {
                    address = (UInt16)((mainPart << 11) | subPart);
                }
            }
            else if (SRegexThreeLevelInput.IsMatch(addressString))
            {
                Match match = SRegexThreeLevelInput.Match(addressString);
                UInt16 mainPart;
                UInt16 middlePart;
                UInt16 subPart;

                if (UInt16.TryParse(match.Groups["main"].Value, out mainPart) && mainPart <= 0X1F &&
                    UInt16.TryParse(match.Groups["middle"].Value, out middlePart) && middlePart <= 0x07 &&
                    UInt16.TryParse(match.Groups["sub"].Value, out subPart) && subPart <= 0xFF)
                {
                    address = (UInt16)((mainPart << 11) | (middlePart << 8) | subPart);
                }
            }
            else
            {
                if (withErrorException)
                {
                    throw new ArgumentOutOfRangeException("addressString", String.Format("The given string '{0}' is not valid", addressString));
                }
            }

            if (withErrorException)
            {
                ValidateAddressRange(address);
            }

            this.address = address;
        }

        /// <summary>
        /// The default struct, whose address is 0.
        /// </summary>
        public static GroupAddressValue Empty
        {
            get { return new GroupAddressValue(); }
        }

        public UInt16 Address
        {
            get { return this.address; }
        }

        public UInt16 MainGroupAddress
        {
            // Bits 11–15; for example, 2563 >> 11 = 1.
            get { return (UInt16)((this.address >> 11) & 0x1F); }
        }

        public ushort MiddleGroupAddress
        {
            // Bits 8–10; for example, (2563 >> 8) & 7 = 2.
            get { return (UInt16)((this.address >> 8) & 0x07); }
        }
         
        public UInt16 ThreeLevelSubGroupAddress
        {
            // Low 8 bits for the three-level form; for example, 2563 & 0xFF = 3.
            get { return (UInt16)(this.address & 0xFF); }
        }

        public UInt16 TwoLevelSubGroupAddress
        {
            // Low 11 bits for the two-level form; for example, 2563 & 0x7FF = 515.
            get { return (UInt16)(this.address & 0x7FF); }
        }

        /// <summary>
        /// Parse the address string to a valid group value. if parsing fails, an exception is thrown.
        /// </summary>
        /// <param name="addressString"></param>
        /// <returns></returns>
        public static GroupAddressValue Parse(String addressString)
        {
            return new GroupAddressValue(addressString, true);
        }

        /// <summary>
        /// Parse the address string to a valid group value. if parsing fails, the result is empty.
        /// </summary>
        /// <param name="addressString"></param>
        /// <returns></returns>
        public static bool TryParse(String addressString, out GroupAddressValue result)
        {
            // Every parse failure produces 0, so a result equal to Empty means the text was not a
            // usable address.
            result = new GroupAddressValue(addressString, false);
            if (result == Empty)
            {
                return false;
            }

            return true;
        }

        public static Boolean operator==(GroupAddressValue left, GroupAddressValue right)
        {
            return left.Equals(right);
        }

        /// <summary>
        /// Ordering uses the raw number, so 1/2/3 (2563) is greater than 1/0/255 (2303).
        /// </summary>
        public static Boolean operator >(GroupAddressValue left, GroupAddressValue right)
        {
            return left.address > right.address;
        }

        public static Boolean operator >=(GroupAddressValue left, GroupAddressValue right)
        {
            return left.address >= right.address;
        }

        public static bool operator !=(GroupAddressValue left, GroupAddressValue right)
        {
            return !left.Equals(right);
        }

        public static bool operator <(GroupAddressValue left, GroupAddressValue right)
        {
            return left.address < right.address;
        }

        public static bool operator <=(GroupAddressValue left, GroupAddressValue right)
        {
            return left.address <= right.address;
        }

        /// <summary>
        /// Equality, and with it the == and != operators, compares only the raw address.
        /// </summary>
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

            // An exact type check: a boxed GroupAddressValue passes, and any other type returns
            // false.
            if (obj.GetType() != typeof(GroupAddressValue))
            {
                return false;
            }

            return Equals((GroupAddressValue)obj);
        }

        public override int GetHashCode()
        {
            return this.address.GetHashCode();
        }

        /// <summary>
        /// Both bounds are inclusive. If start is greater than end, every value fails.
        /// </summary>
        public bool IsInRange(UInt16 start, UInt16 end)
        {
            if (this.address < start)
            {
                return false;
            }
            if (this.address > end)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Tests only the given text after trimming; this instance's own value plays no part.
        /// </summary>
        public Boolean IsThreeLevelGroupAddressString(String addressString)
        {
            return SRegexThreeLevelInput.IsMatch(addressString.Trim());
        }

        public override String ToString()
        {
            // Plain decimal raw value, independent of the current culture.
            return this.address.ToString(CultureInfo.InvariantCulture);
        }

        public String ToString(String format)
        {
            // G3 turns 2563 into "1/2/3", G2 into "1/515", and G1 and null into "2563". Any other
            // format throws ArgumentException.
            switch (format)
            {
                case "G3":
                    return String.Format("{0}/{1}/{2}", this.address >> 11, (this.address >> 8) & 0x07, this.address & 0xFF);
                case "G2":
                    return String.Format("{0}/{1}", this.address >> 11, this.address & 0x7FF);
                case "G1":
                    return String.Format("{0}", this.address);
                case null:
                    return ToString();
            }

            throw new ArgumentException(String.Format("The format string '{0}' is not valid", format));
        }

        public String ToString(String format, IFormatProvider formatProvider)
        {
            // The format provider is ignored; only the format string is used.
            return this.ToString(format);
        }

        private static void ValidateAddressRange(UInt16 address)
        {
            // Rejects 0, the Empty value.
            if (address == 0 || address > 0xFFFF)
            {
                throw new ArgumentOutOfRangeException("address", String.Format("The address must be in range of 1...{0}", 0xFFFF));
            }
        }
    }
}
