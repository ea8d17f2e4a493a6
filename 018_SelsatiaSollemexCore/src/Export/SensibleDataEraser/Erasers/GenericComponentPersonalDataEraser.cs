/*
 * Erases a generic component's bus address and device certificate in its XML. The bus address
 * inside Parameters is patched to 0x. Within the ParameterSet whose Set attribute is DTController,
 * the Parameter keyed DeviceCertificate gets an empty Value attribute.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using System.Text.RegularExpressions;

namespace Selsatia.Sollemex.Core.Export.SensibleDataEraser.Erasers
{
    internal class GenericComponentPersonalDataEraser : XmlContentEraserBase
    {
        /// <summary>
        /// Matches only the five-level path projects, projectparts, devices, subdevices,
        /// genericcomponents, each followed by a $GUID folder, ending in a $GUID .xml file.
        /// </summary>
        protected override Regex Match { get; } =
            new Regex(@"^projects/" +
                      $@"{Constants.GuidFileExpression}/" +
                      QualifiedNames.ProjectParts +
                      $@"/{Constants.GuidFileExpression}/" +
                      QualifiedNames.Devices +
                      $@"/{Constants.GuidFileExpression}/" +
                      QualifiedNames.SubDevices +
                      $@"/{Constants.GuidFileExpression}/" +
                      QualifiedNames.GenericComponents +
                      $@"/{Constants.GuidFileExpression}.xml$");
        protected override void InternalExecute(XElement xml) {
            var parameters = xml.Element(Constants.SelsatiaNamespace + "Parameters");
            if (parameters != null) {
                parameters.PatchXmlNodeWithoutNamespace("BusAddress", "0x");
            }

            if (TryGetParameterSet(xml, "DTController", out var dtParameterSet)
                && TryGetSetParameter(dtParameterSet, "DeviceCertificate", out var deviceCertificateElement)) {

                // An empty string keeps the Value attribute present; passing null to
                // SetAttributeValue would remove it.
                deviceCertificateElement.SetAttributeValue("Value", string.Empty);
            }
        }

        /// <summary>
        /// SingleOrDefault throws if two ParameterSet elements share the name; sets without a Set
        /// attribute never match.
        /// </summary>
        private bool TryGetParameterSet(XElement root, string parameterSetName, out XElement parameterSet) {
            var parameterSets = root.Element(Constants.SelsatiaNamespace + "ParameterSets");
            parameterSet = parameterSets?.Elements(Constants.SelsatiaNamespace + "ParameterSet")
                .SingleOrDefault(ps => ps.Attribute("Set")?.Value.Equals(parameterSetName) ?? false);
            return parameterSet != null;
        }

        private bool TryGetSetParameter(XElement parameterSet, string parameterName, out XElement parameter) {
            parameter = parameterSet?.Elements(Constants.SelsatiaNamespace + "Parameter")
                                     .SingleOrDefault(param => param.Attribute("Key")?.Value.Equals(parameterName) ?? false);
            return parameter != null;
        }

    }
}
