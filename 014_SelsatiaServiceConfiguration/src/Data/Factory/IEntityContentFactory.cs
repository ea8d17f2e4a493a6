using Selsatia.Service.Configuration.Xml;

namespace Selsatia.Service.Configuration.Data.Factory
{
    /// <summary>
    ///     Factory for different entity content types.
    /// </summary>
    public interface IEntityContentFactory
    {
        /// <summary>
        ///     Create the xml content of an document.
        /// </summary>
        /// <param name="document">
        ///     Document which content is serialized to string.
        /// </param>
        /// <returns>The final document string</returns>
        string Create(IDocument document);
    }
}
