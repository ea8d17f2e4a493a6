using System;

namespace Selsatia.BaseSystem.Database.Trigger
{
    /// <summary>
    /// Base database trigger class.
    /// </summary>
    /// <remarks>
    /// Derived classes must call the constructor while passing the trigger name
    /// and must implement the OnDrop() and OnCreate() methods.
    /// </remarks>
    public abstract class DbTrigger : IDbTrigger
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DbTrigger"/> class.
        /// </summary>
        /// <param name="triggerName">Name of the trigger.</param>
        protected DbTrigger(string triggerName)
        {
            if (string.IsNullOrEmpty(triggerName))
                throw new ArgumentException("trigger name is null or empty");

            Name = triggerName;
        }

        /// <summary>
        /// Gets the name of the trigger.
        /// </summary>
        /// <value>The name.</value>
        public string Name { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this instance is created. (true, false, yet undetermined)
        /// </summary>
        public bool? Created { get; protected set; }

        /// <summary>
        /// Return true on success; false makes Create throw DbTriggerException.
        /// </summary>
        protected abstract bool OnCreate();

        protected abstract bool OnDrop();

        /// <summary>
        /// Adds or replaces the trigger to the database.
        /// </summary>
        /// <returns>True when trigger is succesfully added or replaced.</returns>
        /// <exception cref="DbTriggerException"></exception>
        public bool Create()
        {
            var ret = false;
            // Runs when the state is unknown (null) or false. If the trigger is already created,
            // nothing happens and the result is false.
            if (!Created.HasValue || Created.Value == false)
            {
                // A failure throws rather than returning false, and Created keeps its previous
                // value.
                if (!OnCreate())
                    throw new DbTriggerException("Could not be created.");

                Created = true;
                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// Removes the trigger from the database.
        /// </summary>
        /// <returns>True when trigger is succesfully removed.</returns>
        /// <exception cref="DbTriggerException"></exception>
        public bool Drop()
        {
            var ret = false;
            // Mirrors Create. An undetermined (null) state still runs OnDrop, so the first Drop
            // always reaches the database.
            if (!Created.HasValue || Created.Value == true)
            {
                // A failure throws and leaves Created unchanged. Success sets it to false, so a
                // second Drop returns false.
                if (!OnDrop())
                    throw new DbTriggerException("Could not be dropped.");

                Created = false;
                ret = true;
            }

            return ret;
        }
    }

    public class DbTriggerException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DbTriggerException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public DbTriggerException(string message) : base(message)
        {
        }
    }
}
