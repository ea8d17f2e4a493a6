#pragma warning disable 1591

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.TransportLayer
{
	using System.Xml.Serialization;
	using System.Text;
	using System;
	using System.Xml;

	using Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.XML;

	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
	[System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
	public partial class DeviceExecuteOperationXml
	{
		private DeviceExecuteOperationXmlCode codeField;

		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public DeviceExecuteOperationXmlCode Code
		{
			get
			{
				return this.codeField;
			}
			set
			{
				this.codeField = value;
			}
		}
	}

	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
	[System.SerializableAttribute()]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
	public enum DeviceExecuteOperationXmlCode
	{
		/// <remarks/>
		Success,

		/// <remarks/>
		Error,
	}


	public partial class DeviceExecuteOperationXml
	{
		// Keep static for Performance optimization
		private static XmlSerializerHelper<DeviceExecuteOperationXml> sxmlSerializerHelper;

        static DeviceExecuteOperationXml()
        {
            sxmlSerializerHelper = new XmlSerializerHelper<DeviceExecuteOperationXml>(
                new XmlSchemaValidatorNet4( Sollemex.Modules.SelsatiaDevice.Properties.Resources.DeviceExecuteOperationXmlSchema ) );
        }

		public static void Validate(string xmlDocument)
		{
			sxmlSerializerHelper.Validate(xmlDocument);
		}

		public static DeviceExecuteOperationXml ValidateAndCreate( string xmlDocument )
		{
			return sxmlSerializerHelper.ValidateAndCreate( xmlDocument );
		}

		public static void Validate( XmlReader reader )
		{
			sxmlSerializerHelper.Validate( reader );
		}

		public StringBuilder Serialize(Encoding encoding)
		{
			return sxmlSerializerHelper.Serialize(this, encoding);
		}
	}
}

#pragma warning restore 1591
