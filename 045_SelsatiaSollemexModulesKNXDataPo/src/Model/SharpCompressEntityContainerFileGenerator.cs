/*
 * Writes export templates into a zip archive on the given stream, with one Deflate-compressed
 * UTF-8 XML entry per item. Each item is serialized and checked for whether its template is an
 * association. It is then stored under its entity URL, with the extension changed to .assoc or
 * .xml.
 */
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces;
using SharpCompress.Common;
using SharpCompress.Writers;
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.Model
{
    public class SharpCompressEntityContainerFileGenerator : IEntityContainerFileGenerator
    {
        public void CreateContainer<T>(IEnumerable<T> exportTemplateItems, Stream zipStream) where T : ISerializableExportTemplate
        {
            // Disposing the writer at the end of this block finishes the archive.
            using (IWriter writer = WriterFactory.Open(zipStream, ArchiveType.Zip, new WriterOptions(CompressionType.Deflate)))
            {
                foreach (var exportTemplateItem in exportTemplateItems)
                {
                    XElement template = exportTemplateItem.Serialize();
                    var isAssociation = exportTemplateItem.GetTemplate<ISerializableTemplate>() is IAssociationTemplate;
                    WriteContent(template, exportTemplateItem.EntityUrl, writer, isAssociation);
                }
            }
        }

        private void WriteContent(XElement content, System.Uri path, IWriter writer, bool isAssociation)
        {
            using (Stream stream = new MemoryStream())
            {
                byte[] bytes = Encoding.UTF8.GetBytes(content.ToString());
                stream.Write(bytes, 0, bytes.Length);
                // Rewinding is required; otherwise the writer would read from the end of the
                // stream and store an empty entry.
                stream.Position = 0;
                // For example, a path ending in item.entity becomes item.xml, or item.assoc for an
                // association; a path without an extension has one appended.
                var relativePath = Path.ChangeExtension(path.ToString(), isAssociation ? ".assoc" : ".xml");
                writer.Write(relativePath, stream);
            }
        }
    }
}
