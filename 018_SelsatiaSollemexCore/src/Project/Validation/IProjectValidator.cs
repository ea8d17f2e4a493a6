/*
 * Checks whether a project name is unique while excluding one id, and builds a unique name from a
 * base name.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Project.Validation
{
  public interface IProjectValidator
  {
    bool IsProjectNameUnique(IIdObject idToExclude, string name);
    string CreateUniqueProjectName(string baseName);
  }
}
