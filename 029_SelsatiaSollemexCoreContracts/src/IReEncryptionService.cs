using System;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Contracts
{
    /// <summary>
    /// Re-encrypts project data when the password changes.
    /// </summary>
    public interface IReEncryptionService
    {
        /// <exception cref="System.InvalidOperationException">No servicable region could be found and the global service is not active.</exception>
        void Execute(System.Security.SecureString oldPassword, System.Security.SecureString newPassword, IProjectModel project, IRepository repository);
    }
}
