/*
 * Declares a read-only change-log entry view model with a message, timestamp text, a long ordering
 * value, an author colour and a list of user colours.
 */
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
using System.Collections.Generic;
using System.ComponentModel;

// ReSharper disable once CheckNamespace
namespace Selsatia.Sollemex.Core.Interfaces.ViewModel
{
    public interface IChangeLogItemViewModel : IViewModel, INotifyPropertyChanged
    {
        string Message { get; }

        string ChangeLogTimestamp { get; }

        long ChangeLogOrder { get; }

        string ChangeLogAuthorColor { get; }

        IList<string> AvailableUserColors { get; }
    }
}
