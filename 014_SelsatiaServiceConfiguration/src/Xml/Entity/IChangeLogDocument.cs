/*
 * Adds a settable SubType string to the base document fields for a change-log document.
 */
namespace Selsatia.Service.Configuration.Xml.Entity
{
    public interface IChangeLogDocument : IDocument
    {
        string SubType { get; set; }
    }
}
