namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.TransportLayer
{
    using System;
    using System.CodeDom.Compiler;
    using System.Diagnostics.CodeAnalysis;
    using System.Xml.Serialization;

    [Serializable]
    [XmlType(AnonymousType = true)]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public enum DeviceExecuteOperationXmlCode
    {
        ResetDevice
    }
}
