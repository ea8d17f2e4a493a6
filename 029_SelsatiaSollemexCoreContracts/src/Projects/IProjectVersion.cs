/*
 * Version pair inherited by IProjectModel: the application version and the data-model version.
 */
namespace Selsatia.Sollemex.Core.Contracts.Projects
{
    using System;

    public interface IProjectVersion
    {
        Version Version { get; set; }
        Version DataModelVersion { get; set; }
    }
}
