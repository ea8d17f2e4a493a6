namespace Selsatia.Sollemex.Core.Export.SensibleDataEraser.Interfaces
{
    /// <summary>
    /// An archive entry whose content is edited as XML.
    /// </summary>
    internal interface IXmlArchiveEntry : IZipArchiveEntry
    {
    }
}
