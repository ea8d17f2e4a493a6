using System;

namespace Selsatia.BaseSystem.Data
{
    /// <summary>
    /// Represents a entity type.
    /// </summary>
    public class EntityType : IEquatable<EntityType>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EntityType"/> class
        /// with non empty string value.
        /// </summary>
        /// <param name="value">The non empty string type value.</param>
        public EntityType(string value)
        {
            // Null and empty are rejected, but whitespace-only text is accepted.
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
            // With an object operand and no operator overload, this is reference equality.
            if (this == obj)
            {
                return true;
            }
            // The runtime types must match exactly, so a subclass instance never equals a base
            // instance.
            if (obj == null || this.GetType() != obj.GetType())
            {
                return false;
            }
            return this.Equals((EntityType)obj);
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            return Value;
        }

        /// <summary>
        /// Equalses the specified other.
        /// </summary>
        /// <param name="other">The other.</param>
        public bool Equals(EntityType other)
        {
            // Ordinal and case-sensitive, so "Foo" differs from "foo". Other must not be null.
            return this.Value.Equals(other.Value);
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
        /// </returns>
        public override int GetHashCode()
        {
            // Hashing by Value matches Equals, so equal types fall into the same hash bucket.
            return Value.GetHashCode();
        }
    }
}
