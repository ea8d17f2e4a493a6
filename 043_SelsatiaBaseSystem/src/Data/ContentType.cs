using System;

namespace Selsatia.BaseSystem.Data
{
    /// <summary>
    /// Represents a content type.
    /// </summary>
    public class ContentType : IEquatable<ContentType>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ContentType" /> class
        /// with non empty string value.
        /// </summary>
        /// <param name="value">The non empty string type value.</param>
        public ContentType(string value)
        {
            // Null and empty are rejected. Parameters such as ";q=0.9" are kept as part of the
            // value.
            if (string.IsNullOrEmpty(value))
            {
                throw new ArgumentException("value null or empty");
            }

            Value = value;
        }

        /// <summary>
        /// Gets the type of the entity as string. 
        /// </summary>
        /// <value>
        /// The type of the entity.
        /// </value>
        public string Value { get; private set; }

        /// <summary>
        /// Determines whether the specified <see cref="object" />, is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="object" /> to compare with this instance.</param>
        /// <returns><c>true</c> if the specified <see cref="object" /> is equal to this instance; otherwise, <c>false</c>.</returns>
        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }

            // The runtime types must match exactly, so a subclass never equals a base instance.
            if (obj == null || this.GetType() != obj.GetType())
            {
                return false;
            }

            return this.Equals((ContentType)obj);
        }

        /// <summary>
        /// Determines whether the specified <see cref="object" />, is equal to this instance.
        /// </summary>
        /// <param name="other">The <see cref="object" /> to compare with this instance.</param>
        /// <returns><c>true</c> if the specified <see cref="object" /> is equal to this instance; otherwise, <c>false</c>.</returns>
        public bool Equals(ContentType other)
        {
            // Ordinal and case-sensitive: "text/html" differs from "Text/HTML", and a value with
            // parameters never equals one without.
            return Value.Equals(other.Value);
        }

        public bool Match(ContentType acceptContentType)
        {
            // find a * in the accepted content type
            int i = acceptContentType.Value.IndexOf('*');

            // no * -> FullMatch -> just compare the two strings
            if (i == -1)
            {
                return this.Value.Equals(acceptContentType.Value);
            }

            // starts with * -> any match -> allow right away
            if (i == 0)
            {
                return true;
            }

            // else -> StartsWith -> compare the beginning
            return this.Value.StartsWith(acceptContentType.Value.Substring(0, i));
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
        /// </returns>
        public override int GetHashCode()
        {
            // Hashing by Value matches Equals. Match is not tied to the hash.
            return Value.GetHashCode();
        }
    }
}
