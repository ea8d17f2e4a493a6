/*
 * An entity container entry whose content is a string.
 */
namespace Selsatia.Service.Configuration.EntityContainer
{
    public interface ITextEntry : IEntry
    {
        string Content { get; }
    }
}
