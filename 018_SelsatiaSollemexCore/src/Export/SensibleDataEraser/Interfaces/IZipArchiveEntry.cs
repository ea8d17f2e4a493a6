/*
 * An archive entry that exposes its full name, opens its content as an XElement, and can be saved.
 */
using System.Xml.Linq;

namespace Selsatia.Sollemex.Core.Export.SensibleDataEraser.Interfaces
{
    internal interface IZipArchiveEntry
    {
        string FullName { get; }

        XElement Open();
        void Save();
    }
}
