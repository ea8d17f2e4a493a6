/*
 * Reads a project version from a project XML element.
 */
using Selsatia.Sollemex.Core.Contracts.Projects;
using System.Xml.Linq;
namespace Selsatia.Sollemex.Core.Interfaces.Project
{
    public interface IProjectModelVersionParser
    {
        IProjectVersion Parse(XElement xmlFile);
    }
}
