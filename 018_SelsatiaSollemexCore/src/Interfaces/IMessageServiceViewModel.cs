using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Core.Interfaces
{
    /// <summary>
    /// Contract for <see cref="Services.MessageServices.MessageServiceViewModel"/>.
    /// </summary>
    public interface IMessageServiceViewModel
    {
        /// <summary>
        /// Gets the messages.
        /// </summary>
        /// <value>
        /// The messages.
        /// </value>
        AggregatedObservableCollection<ValidationMessage> Messages { get; }

        /// <summary>
        /// Opens the message window that lists the validation messages.
        /// </summary>
        Universal.RelayCommand ShowMessageServiceCommand { get; }
        bool IsMessageWindowOpen { get; set; }
        /// <summary>
        /// Lets the view flag errors and warnings without scanning the messages itself.
        /// </summary>
        bool HasErrors { get; }
        bool HasWarnings { get; }
    }
}
