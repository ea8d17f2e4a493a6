/*
 * Fills a file model's byte payload with an XML document serialized as UTF-8 through an in-memory
 * stream.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Extensions
{
    using System.IO;
    using System.Text;
    using System.Xml.Linq;
    using Core.Contracts;
    using Universal.Extensions;

    public static class FileModelExtensions
    {
        public static void LoadDataFrom(this FileModel file, XDocument document)
        {
            using (var memoryStream = new MemoryStream())
            {
                document.Serialize(Encoding.UTF8, memoryStream);

                // ToArray copies the whole stream buffer whatever its current position, and the
                // result replaces any earlier Data.
                file.Data = memoryStream.ToArray();
            }
        }
    }
}
