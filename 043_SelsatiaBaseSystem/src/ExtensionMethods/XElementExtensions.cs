using System.Xml.Linq;

namespace Selsatia.BaseSystem.ExtensionMethods
{
    public static class XElementExtensions
    {
        /// <summary>
        /// Short syntax to create <see cref="XDocument"/> for an <see cref="XNode"/>.
        /// </summary>
        /// <param name="element">The element for which the document shall be created.</param>
        /// <returns>A new <see cref="XDocument"/> that contains a single <see cref="XNode"/>.</returns>
        public static XDocument CreateDocument(this XNode element)
        {
            // Loading through a reader builds new nodes, so the returned document is separate from
            // the source tree. The reader is disposed after loading.
            using (var reader = element.CreateReader())
            {
                return XDocument.Load(reader);
            }
        }
    }
}
