namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Parser;

using System.Linq;
using System.Xml.Linq;

using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels;

public class RawObvobexDeviceDefinitionParser_V1 : RawParserBase, IRawObvobexDeviceDefinitionParser
{
    /// <summary>
    /// Any obvobexDeviceDefinition element anywhere in the document qualifies, not only the root; the
    /// V2 parser uses the same test, so both report they can parse the same documents.
    /// </summary>
    public bool CanParse(XDocument document) => document.Descendants("obvobexDeviceDefinition").Any();

    public RawObvobexDeviceDefinitionModel Parse(XDocument document)
    {
        var result = new RawObvobexDeviceDefinitionModel();

        var deviceElement = ReceiveSubElement(document, "obvobexDeviceDefinition");
        result.Name = ReceiveStringAttribute(ReceiveSubElement(deviceElement, "name"), "Value");
        result.Description = ReceiveStringElementValue(deviceElement, "description");

        // Only the first localized note with code exactly "en-GB" is taken, compared ordinally so
        // "en-gb" does not match. A note element without a code attribute would throw here,
        // because Equals is called on the returned value.
        var releaseNoteElement = ReceiveSubElement(deviceElement, "releasenotes").Elements("localized")
            .Where(re => ReceiveStringAttribute(re, "code").Equals("en-GB", System.StringComparison.InvariantCulture))
            .FirstOrDefault();

        // With no matching en-GB entry the release note stays null rather than falling back to
        // another language.
        result.ReleaseNote = releaseNoteElement is null ? null : ReceiveStringAttribute(releaseNoteElement, "Value");

        return result;
    }
}
