/*
 * Contract for deleting a device through a repository or directly, with CanExecute as a
 * precondition check.
 */
namespace Selsatia.Sollemex.Core.Device
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

    public interface IDeviceDeleteOperation
    {
        void Execute(IRepository repository);

        /// <summary>
        /// The default of true is bound at the call site from this declaration, so callers through
        /// the interface get true whatever default an implementation declares.
        /// </summary>
        void Execute(bool executeOnGds = true);
        
        bool CanExecute();
    }
}
