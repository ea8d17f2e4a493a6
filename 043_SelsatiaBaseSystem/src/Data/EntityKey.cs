using System;

namespace Selsatia.BaseSystem.Data
{
    /// <summary>
    /// Represents a generic id with a string value as identifier.
    /// </summary>
    public abstract class EntityKey : IEquatable<EntityKey>
    {
        /// <summary>
        /// Gets the value of the entity id.
        /// </summary>
        /// <value>
        /// The value of the entity id.
        /// </value>
        public abstract string Value { get; }

        /// <summary>
        /// Creates a new id with a generated guid as string value.
        /// </summary>
        /// <returns>The new entity id.</returns>
        public static EntityKey New()
        {
            // Uses the Guid's default text form: 36 lowercase hex characters with hyphens.
            return new EntityKeyString(Guid.NewGuid().ToString());
        }

        protected abstract bool OnEquals(EntityKey obj);

        /// <summary>
        /// Determines whether the specified <see cref="object" />, is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="object" /> to compare with this instance.</param>
        /// <returns><c>true</c> if the specified <see cref="object" /> is equal to this instance; otherwise, <c>false</c>.</returns>
        public override bool Equals(object obj)
        {
            // With no operator overload, this is reference equality.
            if (this == obj)
            {
                return true;
            }

            // Any EntityKey subclass is accepted here. Type matching is left to OnEquals.
            var compare = obj as EntityKey;
            if (compare == null)
            {
                return false;
            }

            return Equals(compare);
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
        public bool Equals(EntityKey other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }

            // OnEquals goes first. When it fails, the Value comparison decides, so in effect
            // equality is by Value text across all subclasses. A null other is never equal.
            return OnEquals(other) || Value.Equals(other.Value); 
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
        /// </returns>
        public override int GetHashCode()
        {
            // Hashing by Value keeps the hash consistent with the Value fallback in Equals.
            return Value.GetHashCode();
        }
    }
}
