namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate
{
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Xml.Serialization;

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public class ScriptFileType : FileTransferMetaDataBaseType
    {
    }
}
