namespace Selsatia.Sollemex.Models.Interfaces
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Repository;

    /// <summary>
    /// Defines a device delete operation
    /// </summary>
    public interface IDeviceDeleteOperation
    {
        /// <summary>
        /// Executes the operation.
        /// </summary>
        /// <param name="repository">the repository</param>
        void Execute(IRepository repository);

        /// <summary>
        /// Executes the operation.
        /// </summary>
        /// <param name="executeOnGds">if set to <c>true</c> execute on GDS.</param>
        void Execute(bool executeOnGds = true);

        /// <summary>
        /// Determines whether this instance can execute.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance can execute; otherwise, <c>false</c>.
        /// </returns>
        bool CanExecute();
    }
}
