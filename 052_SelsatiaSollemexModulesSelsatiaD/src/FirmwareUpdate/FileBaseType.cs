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
    [XmlInclude(typeof(FileTransferMetaDataBaseType))]
    [XmlInclude(typeof(ScriptFileType))]
    [XmlInclude(typeof(FirmwareFileType))]
    public abstract class FileBaseType
    {

        private string localFilePathField;

        private string remoteFilePathField;

        private uint orderIndexField;

        [XmlAttribute]
        public string LocalFilePath
        {
            get
            {
                return this.localFilePathField;
            }
            set
            {
                this.localFilePathField = value;
            }
        }

        [XmlAttribute]
        public string RemoteFilePath
        {
            get
            {
                return this.remoteFilePathField;
            }
            set
            {
                this.remoteFilePathField = value;
            }
        }

        [XmlAttribute]
        public uint OrderIndex
        {
            get
            {
                return this.orderIndexField;
            }
            set
            {
                this.orderIndexField = value;
            }
        }
    }
}
