using System.ComponentModel;

namespace Selsatia.Sollemex.Core.Contracts.Validation
{
    /// <summary>
    /// Defines a service that conributes a indicator to lock settings.
    /// </summary>
    public interface IProjectValidationLock : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets a value indicating whether this instance is locked.
        /// </summary>
        /// <value><c>true</c> if this instance is locked; otherwise, <c>false</c>.</value>
        bool IsLocked { get; }
    }
}
