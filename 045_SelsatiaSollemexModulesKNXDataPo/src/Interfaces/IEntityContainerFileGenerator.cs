/*
 * Writes a set of serializable export template items into a container on the given zip stream.
 */
using System.Collections.Generic;
using System.IO;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces
{
    public interface IEntityContainerFileGenerator
    {
        void CreateContainer< T>(IEnumerable<T> exportTemplateItems, Stream zipStream) where T: ISerializableExportTemplate;
    }
}
