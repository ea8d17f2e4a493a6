/*
 * Reads a device plug-in description XML document into a RawDevicePlugInDescriptionModel. Most
 * attribute strings are copied as they stand; the reset flag, the XML-RPC URL and the port are
 * converted. CanParse and Parse look for the same root element, so a caller can test a document
 * with CanParse before passing it to Parse. Parse null-checks each optional section it reads
 * directly, so a missing section leaves the matching model properties at their defaults.
 */
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels;
using System;
using System.Xml;
using System.Xml.Linq;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Parser
{
    public class RawDevicePlugInDescriptionParser_V1 : RawParserBase, IRawDevicePlugInDescriptionParser
    {
        #region Public methods

        /// <summary>
        /// XDocument.Element only inspects the root, and the name carries no XML namespace, so a
        /// root with another name or any namespace gives false.
        /// </summary>
        public bool CanParse(XDocument document)
        {
            var name = document.Element(XmlNodes.DevicePlugInDescription);
            return name != null;
        }

        public RawDevicePlugInDescriptionModel Parse(XDocument document)
        {

            var rawModel = new RawDevicePlugInDescriptionModel();

            // Without the expected root, Parse still returns a model, just with every property at
            // its default.
            var devicePlugInCCDescription = document.Element(XmlNodes.DevicePlugInDescription);
            if (devicePlugInCCDescription != null)
            {
                var deviceInfo = devicePlugInCCDescription.Element(XmlNodes.DeviceInfo);
                if (deviceInfo != null)
                {
                    rawModel.Manufacturer = ReceiveStringAttribute(ReceiveSubElement(deviceInfo, XmlNodes.Manufacturer), XmlAtributes.Value);
                    var modelInfo = deviceInfo.Element(XmlNodes.Model);
                    if (modelInfo != null)
                    {
                        rawModel.ModelName = ReceiveStringAttribute(modelInfo, XmlAtributes.Value);
                    }

                    var firmwareInfo = deviceInfo.Element(XmlNodes.Firmware);
                    if (firmwareInfo != null)
                    {
                        rawModel.FirmwareVersion = ReceiveStringAttribute(firmwareInfo, XmlAtributes.Version);
                        var response = ReceiveStringAttribute(firmwareInfo, XmlAtributes.ResetAfterUpdate);
                        // The result is nullable: null when the helper yields null, true only for
                        // an exact, case-sensitive "Required", and false for any other text such
                        // as "required".
                        rawModel.ResetRequired = response?.Equals(XmlAttributeaValues.Required, StringComparison.InvariantCulture);
                    }

                    var supportedHWInfo = deviceInfo.Element(XmlNodes.SupportedHwRevs);
                    if (supportedHWInfo != null)
                    {
                        rawModel.HardwareVersion = ReceiveStringAttribute(ReceiveSubElement(supportedHWInfo, XmlNodes.HardwareRevision), XmlAtributes.Value);
                    }
                }

                var applicationLayer = devicePlugInCCDescription.Element(XmlNodes.DataApplicationLayer);
                if (applicationLayer != null)
                {
                    var xmlRpcInfo = applicationLayer.Element(XmlNodes.XmlRpc);
                    if (xmlRpcInfo != null)
                    {
                        var url = ReceiveStringAttribute(xmlRpcInfo, XmlAtributes.Url);
                        // RelativeOrAbsolute lets a relative path such as "/RPC2" through, but a
                        // malformed absolute URI still makes the Uri constructor throw.
                        rawModel.XmlRpcUrl = url !=null ? new Uri(url, UriKind.RelativeOrAbsolute) : null;
                        var port = ReceiveStringAttribute(xmlRpcInfo, XmlAtributes.Port);
                        // XmlConvert.ToUInt16 throws on text that is not an unsigned 16-bit
                        // number, such as "70000" or "80a", so a bad port aborts the whole parse.
                        rawModel.XmlRpcPort = port == null ? (ushort?)null : XmlConvert.ToUInt16(port);
                    }
                }
            }
            return rawModel;
        }

        #endregion

        #region Structures

        /// <summary>
        /// Element names matched exactly against the XML; the hardware revision element is spelled
        /// "HwRev" there.
        /// </summary>
        private struct XmlNodes
        {
            public const string DevicePlugInDescription = "DevicePlugInDescription";
            public const string DeviceInfo = "DeviceInfo";
            public const string Manufacturer = "Manufacturer";
            public const string Firmware = "Firmware";
            public const string Model = "Model";
            public const string SupportedHwRevs = "SupportedHwRevs";
            public const string HardwareRevision = "HwRev";
            public const string DataApplicationLayer = "DataApplicationLayer";
            public const string XmlRpc = "XmlRpc";
        }

        private struct XmlAtributes
        {
            public const string Value = "Value";
            public const string Version = "Version";
            public const string ResetAfterUpdate = "ResetAfterUpdate";
            public const string Url = "Url";
            public const string Port = "Port";
        }

        private struct XmlAttributeaValues
        {
            public const string Required = "Required";
        }

        #endregion
    }
}
