using System.ComponentModel;
using Selsatia.Sollemex.Core.Contracts.ChangeLog.Model;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Core.Contracts.ChangeLog
{
    /// <summary>
    ///     Data bindable viewmodel for a <see cref="IChangeLogItemModel" />
    /// </summary>
    public interface IChangeLogItemViewModel : IViewModel, INotifyPropertyChanged
    {
        /// <summary>
        ///     Bindable property for change messages
        ///     Can be set by an external translation service
        /// </summary>
        string Message { get; set; }

        /// <summary>
        ///     ChangeLog formatted for human readers
        /// </summary>
        string ChangeLogTimestamp { get; }

        /// <summary>
        /// Numeric sort key for entries. The timestamp is formatted text and cannot serve as a
        /// reliable sort key.
        /// </summary>
        long ChangeLogOrder { get; }

        /// <summary>
        ///     The underlying model
        /// </summary>
        IChangeLogItemModel Model { get; }

        /// <summary>
        ///     Used to determine visibility when filtered
        /// </summary>
        bool Invisible { get; set; }
    }
}
