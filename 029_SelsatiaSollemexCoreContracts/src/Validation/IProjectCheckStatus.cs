using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Core.Contracts.Validation
{
    /// <summary>
    /// Defines a service that holds the validation status of a projects.
    /// </summary>
    public interface IProjectCheckStatus
    {
        /// <summary>
        /// Gets the messages.
        /// </summary>
        /// <value>The messages.</value>
        IObservableCollection<ValidationMessage> Messages { get; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance has errors.
        /// </summary>
        bool HasErrors { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance has warnings.
        /// </summary>
        /// <value><c>true</c> if this instance has warnings; otherwise, <c>false</c>.</value>
        bool HasWarnings { get; set; }

        /// <summary>
        /// Adds the message.
        /// </summary>
        /// <param name="message">The message.</param>
        void AddMessage(ValidationMessage message);

        /// <summary>
        /// Sets the messsages.
        /// </summary>
        /// <param name="validatorMessages">The validator messages.</param>
        void SetMessages(params ValidationMessage[] validatorMessages);
    }
}
