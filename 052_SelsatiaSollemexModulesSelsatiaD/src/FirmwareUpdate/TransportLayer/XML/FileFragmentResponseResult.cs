namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.TransportLayer.XML
{
    using System.CodeDom.Compiler;
    using System.Xml.Serialization;

    [GeneratedCode("xsd", "4.8.3752.0")]
    [XmlType(AnonymousType = true)]
    public enum FileFragmentResponseResult
    {
        transfer_complete,

        transfer_in_progress,

        transfer_failed,
    }
}
