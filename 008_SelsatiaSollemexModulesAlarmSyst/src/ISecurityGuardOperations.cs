namespace Selsatia.Sollemex.Modules.AlarmSystem.Contracts
{
    using Core.Contracts;
    using ConfigurationServiceClient.Contracts;

    /// <summary>
    /// Adds or removes the security guard within the given repository.
    /// </summary>
    public interface ISecurityGuardOperations
    {
        #region Methods

        /// <summary>
        /// Enables the security guard.
        /// </summary>
        /// <param name="repository">The repsoitory.</param>
        void EnableSecurityGuard(IRepository repository);

        /// <summary>
        /// Deletes the security guard.
        /// </summary>
        /// <param name="repository">The repsoitory.</param>
        void DeleteSecurityGuard(IRepository repository);

        #endregion
    }
}
