using System.Text;

namespace Selsatia.Service.Configuration.DataObject
{
    /// <summary>
    ///     Data object, which has an encoding. It might have no encoding as well.
    /// </summary>
    public interface ITextDataObject : IDataObject
    {
        /// <summary>
        ///     The encoding for the text data object.
        /// </summary>
        Encoding Encoding { get; set; }
    }
}
