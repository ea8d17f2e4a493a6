namespace Selsatia.BaseSystem.Data.Document
{
    /// <summary>
    /// Content is read and written only as a string, whether it came from text or XML.
    /// </summary>
    public interface IDocumentContent : IContent
    {
        /// <summary>
        /// Getter for string content
        /// </summary>
        string StringContent { get; }
        /// <summary>
        /// Update content
        /// </summary>
        /// <param name="data">The new content</param>
        void Update(string data);
    }
}
