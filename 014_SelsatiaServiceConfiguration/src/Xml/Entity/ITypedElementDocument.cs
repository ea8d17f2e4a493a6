/*
 * Describes a document with a read-only SubType and a settable SmartIndex string.
 */
namespace Selsatia.Service.Configuration.Xml.Entity
{
    public interface ITypedElementDocument : IDocument
    {
        string SubType { get; }

        string SmartIndex { get; set; }
    }
}
