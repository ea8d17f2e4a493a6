/*
 * Exposes the parameters of a project-creation element; ISubComponent inherits it.
 */
namespace Selsatia.Sollemex.Core.Contracts.ProjectCreation
{
    using System.Collections.Generic;

    public interface IParameterHost
    {
        IEnumerable<IParameter> Parameters { get; }
    }
}
