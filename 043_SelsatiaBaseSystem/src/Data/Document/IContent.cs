namespace Selsatia.BaseSystem.Data.Document
{
    /// <summary>
    /// Content of an entity; IDocumentContent gives its string form.
    /// </summary>
    public interface IContent
    {
    }
}
