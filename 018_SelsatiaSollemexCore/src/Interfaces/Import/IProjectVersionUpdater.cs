/*
 * A single void method that takes a project's XML element and returns no result.
 */
using System.Xml.Linq;

namespace Selsatia.Sollemex.Core.Interfaces.Import
{
    public interface IProjectVersionUpdater
    {
        void PatchDataModelVersion(XElement projectXml);
    }
}
