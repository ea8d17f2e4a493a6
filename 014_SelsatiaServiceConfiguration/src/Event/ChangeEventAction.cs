using System;

namespace Selsatia.Service.Configuration.Event
{
    /// <summary>
    /// Default implementation of IChangeEventAction.
    /// Can be used as is, however is inteded as a base class for other implementations.
    /// </summary>
    public class ChangeEventAction : IChangeEventAction
    {
        /// <summary>
        /// Shared instances for the three standard actions. Equality goes by Value, so new
        /// instances with the same text compare equal to these.
        /// </summary>
        public static readonly IChangeEventAction Create = new ChangeEventAction("Create");
        public static readonly IChangeEventAction Update = new ChangeEventAction("Update");
        public static readonly IChangeEventAction Delete = new ChangeEventAction("Delete");

        /// <summary>
        /// Initializes a new ChangeEventAction instance.
        /// </summary>
        /// <param name="value">The value of the Action</param>
        public ChangeEventAction(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                throw new ArgumentException("value is null or empty.");
            }

            this.Value = value;
        }

        /// <summary>
        /// Gets the value of the action.
        /// </summary>
        public string Value { get; private set; }

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="other">The object to compare with 
        /// the current object.</param>
        /// <returns>true if the specified object is equal to 
        /// the current object; otherwise, false.</returns>
        public bool Equals(IChangeEventAction other)
        {
            // Ordinal, case-sensitive string comparison, so "create" differs from "Create". other
            // must not be null.
            return this.Value.Equals(other.Value);
        }

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="obj">The object to compare with the current object.</param>
        /// <returns>true if the specified object is equal to 
        /// the current object; otherwise, false.</returns>
        /// <exception cref="T:System.NullReferenceException">
        /// The <paramref name="obj"/> parameter is null.
        /// </exception>
        /// <filterpriority>2</filterpriority>
        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }
            // The type check makes object equality stricter than the IChangeEventAction overload:
            // a subclass with the same Value is not equal here.
            if (this.GetType() != obj.GetType())
            {
                return false;
            }

            return Equals((IChangeEventAction)obj);
        }

        /// <summary>
        /// Serves as a hash function for a particular type. 
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="T:System.Object"/>.
        /// </returns>
        /// <filterpriority>2</filterpriority>
        public override int GetHashCode()
        {
            // Hashes Value only, which keeps it consistent with the Value-based equality.
            return this.Value.GetHashCode();
        }
    }
}
