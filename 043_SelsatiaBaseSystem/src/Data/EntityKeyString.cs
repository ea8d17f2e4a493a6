namespace Selsatia.BaseSystem.Data
{
    /// <summary>
    /// A string implementation of the entity type.
    /// </summary>
    public class EntityKeyString : EntityKey
    {
        private readonly string id;

        /// <summary>
        /// Initializes a new instance of the <see cref="EntityKeyString"/> class.
        /// </summary>
        /// <param name="id">The string entity id.</param>
        public EntityKeyString(string id)
        {
            // The id is stored unchecked. Value, equality and hashing all rely on it.
            this.id = id;
        }

        /// <summary>
        /// Gets the id.
        /// </summary>
        /// <value>The id.</value>
        public override string Value
        {
            get
            {
                return id;
            }
        }

        protected override bool OnEquals(EntityKey obj)
        {
            if (this == obj)
            {
                return true;
            }
            // A different subclass gives false here. EntityKey.Equals then falls back to comparing
            // Value, so keys of different types with the same text still end up equal.
            if (this.GetType() != obj.GetType())
            {
                return false;
            }

            // Ordinal, case-sensitive comparison of the raw ids.
            return id.Equals(((EntityKeyString)obj).id);
        }
    }
}
