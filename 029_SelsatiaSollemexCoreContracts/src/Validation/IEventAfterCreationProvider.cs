using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Contracts.Validation
{
    /// <summary>
    /// This interface is implemented from the implmentations for the repository based artificial copy paste and cut paste events.
    /// It is used because the 'event after creation' process is different in this two cases.
    /// </summary>
    public interface IEventAfterCreationProvider
    {
        void ValidateAndRaise();
        /// <summary>
        /// Overload that takes the repository the paste events come from, for when the default
        /// source does not apply.
        /// </summary>
        void ValidateAndRaise(IRepository repository);
    }
}
