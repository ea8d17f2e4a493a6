using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Core.Contracts.Validation
{
    /// <summary>
    /// CanValidate should be checked before Validate, so that hardware-specific validators run only
    /// on matching hardware.
    /// </summary>
    public interface IValidator
    {
        /// <summary>
        /// Gets the messages.
        /// </summary>
        /// <value>The messages.</value>
        IObservableCollection<ValidationMessage> Messages { get; }

        /// <summary>
        /// Validates this instance.
        /// </summary>
        void Validate();

        /// <summary>
        /// The validator asks for "Selsatia One" or "Selsatia L1" hardware (requirement for colored own smart devices).
        /// </summary>
        /// <returns>true if validator could be executed: the validation state matches the "selsatia one" requirement (only if validation state requires).</returns>
        bool CanValidate(bool isSyriTro);

        /// <summary>
        /// Returns true if error or messages requiring new loading of obvobex present.
        /// </summary>
        /// <returns></returns>
        bool HasError();
    }
}
