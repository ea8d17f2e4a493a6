namespace Selsatia.BaseSystem.Database.Trigger
{
    /// <summary>
    /// Trigger contract. In DbTrigger, Created is null until Create or Drop settles it, and Create
    /// returns false when the trigger is already created.
    /// </summary>
    public interface IDbTrigger
    {
        /// <summary>
        /// Gets the name of the trigger.
        /// </summary>
        /// <value>The name.</value>
        string Name { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is created. (true, false, yet undetermined)
        /// </summary>
        bool? Created { get; }

        /// <summary>
        /// Adds or replaces the trigger to the database.
        /// </summary>
        /// <returns>True when trigger is succesfully added or replaced.</returns>
        /// <exception cref="DbTriggerException"></exception>
        bool Create();

        /// <summary>
        /// Removes the trigger from the database.
        /// </summary>
        /// <returns>True when trigger is succesfully removed.</returns>
        /// <exception cref="DbTriggerException"></exception>
        bool Drop();
    }
}
