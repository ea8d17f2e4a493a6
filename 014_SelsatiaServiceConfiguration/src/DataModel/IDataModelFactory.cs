/*
 * Declares getting a data model built in, loaded from a stream, reader, file path or XElement, or
 * from a named resource.
 */
using System.IO;
using System.Xml.Linq;

namespace Selsatia.Service.Configuration.DataModel
{
    public interface IDataModelFactory
    {
        IDataModel CreateBuiltIn();

        IDataModel Load(Stream input);

        IDataModel Load(TextReader input);

        IDataModel Load(string filePath);

        IDataModel Parse(string resourceName);

        IDataModel Load(XElement dataModelDocument);
    }
}
