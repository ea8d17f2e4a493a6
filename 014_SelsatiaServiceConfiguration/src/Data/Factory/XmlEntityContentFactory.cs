/*
 * Produces entity content as the document's serialized string.
 */
namespace Selsatia.Service.Configuration.Data.Factory
{
    using Xml;

    public class XmlEntityContentFactory : IEntityContentFactory
    {
        public string Create(IDocument document)
        {
            return document.Serialize();
        }
    }
}
