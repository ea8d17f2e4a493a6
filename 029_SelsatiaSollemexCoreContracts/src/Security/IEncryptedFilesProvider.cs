/*
 * Returns the file models for one project, read from the repository the caller passes, as an
 * enumerable.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Projects;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Contracts.Security
{
   public interface IEncryptedFilesProvider
   {
      IEnumerable<IFileModel> GetFileModels(IRepository repository, IProjectModel project);
   }
}
