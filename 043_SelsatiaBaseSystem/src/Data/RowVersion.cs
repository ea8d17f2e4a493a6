using System;
using System.Globalization;

namespace Selsatia.BaseSystem.Data
{
    /// <summary>
    /// The row version of an entity.
    /// </summary>
    public class RowVersion : IEquatable<RowVersion>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RowVersion" /> class with a non empty value.
        /// </summary>
        /// <param name="rowVersionValue">The row version value.</param>
        /// <exception cref="System.ArgumentException">etagValue</exception>
        public RowVersion(string rowVersionValue)
        {
            // Null or empty text is rejected. Any other text is accepted unparsed, not only tick
            // values.
            if (string.IsNullOrEmpty(rowVersionValue))
            {
                throw new ArgumentException("etagValue");
            }

            Value = rowVersionValue;
        }

        /// <summary>
        /// Gets the value of the row version. 
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        public string Value { get; private set; }

        /// <summary>
        /// Creates a row version instance from the given date time.
        /// </summary>
        /// <returns>The created <see cref="RowVersion"/>.</returns>
        public static RowVersion Create(DateTime dateTime)
        {
            // Ticks are written as invariant decimal digits with no separators. One second after
            // DateTime.MinValue (UTC) gives "10000000". Times within the same 100-nanosecond tick
            // give the same version.
            return new RowVersion(Convert.ToString(dateTime.ToUniversalTime().Ticks, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Determines whether the specified <see cref="Object" />, is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="Object" /> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="Object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            // With an object operand and no operator overload, this is reference equality.
            if (this == obj)
            {
                return true;
            }
            // The runtime types must match exactly, so a subclass never equals a base instance.
            if (obj == null || this.GetType() != obj.GetType())
            {
                return false;
            }
            return this.Equals((RowVersion)obj);
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
        /// </returns>
        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }

        /// <summary>
        /// Equalses the specified other.
        /// </summary>
        /// <param name="other">The other.</param>
        public bool Equals(RowVersion other)
        {
            // Ordinal string comparison of the stored text. Other must not be null.
            return Value.Equals(other.Value);
        }
    }
}
