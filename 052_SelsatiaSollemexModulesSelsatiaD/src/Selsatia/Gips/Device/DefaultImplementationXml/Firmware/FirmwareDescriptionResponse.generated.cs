namespace Selsatia.Gips.Device.DefaultImplementationXml.Firmware {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class FirmwareDescriptionResponse {
        
        private FirmwareDescriptionResponseResult resultField;
        private static Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.XmlSerializerHelper<FirmwareDescriptionResponse> sXmlSerializerHelper;
        static FirmwareDescriptionResponse() {
            sXmlSerializerHelper = new Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.XmlSerializerHelper<FirmwareDescriptionResponse>(new Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.XML.XmlSchemaValidatorNet4(new string[] {
                        Selsatia.Sollemex.Modules.SelsatiaDevice.Properties.Resources.SelsatiaTypesSchema,
                        Selsatia.Sollemex.Modules.SelsatiaDevice.Properties.Resources.FirmwareDescriptionResponseSchema}));
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public FirmwareDescriptionResponseResult Result {
            get {
                return this.resultField;
            }
            set {
                this.resultField = value;
            }
        }
        
        /// <summary>
        /// Validates the XML document and throws an exception if validation fails.
        /// </summary>
        public static void Validate(string xmlDocument) {
            sXmlSerializerHelper.Validate(xmlDocument);
        }
        
        /// <summary>
        /// Validates the XML document and throws an exception if validation fails 
        /// NOTE: If the validation does not throw an exception, the created object 
        /// of type FirmwareDescriptionResponse will be returned.
        /// </summary>
        public static FirmwareDescriptionResponse ValidateAndCreate(string xmlDocument) {
            return sXmlSerializerHelper.ValidateAndCreate(xmlDocument);
        }
        
        /// <summary>
        /// Validates the XML document and throws an exception if validation fails.
        /// </summary>
        public static void Validate(System.Xml.XmlReader reader) {
            sXmlSerializerHelper.Validate(reader);
        }

        /// <summary>
        /// Serializes the XML document. 
        /// Validation can be called manually.
        /// </summary>
        public System.Text.StringBuilder Serialize(System.Text.Encoding encoding) {
            return sXmlSerializerHelper.Serialize(this, encoding);
        }
    }
}
