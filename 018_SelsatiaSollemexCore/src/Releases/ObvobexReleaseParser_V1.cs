namespace Selsatia.Sollemex.Core.Releases
{
    using System;
    using Contracts.Releases;
    using Selsatia.Sollemex.Universal.Logging;
    using log4net;
    using System.Xml.Linq;
    using System.Xml.XPath;

    /// <summary>Defines the <see cref="ObvobexReleaseParser_V1"/> class.</summary>
    public class ObvobexReleaseParser_V1 : IObvobexReleaseParser
    {
        /// <summary>Defines the log message system.</summary>
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(ObvobexReleaseParser_V1));

        /// <summary>The release parser version.</summary>
        private static readonly Version ParserVersion = new Version(1, 0);

        /// <summary>The release file XML tags.</summary>
        private struct XmlElement
        {
            /// <summary>The root node of the XML file.</summary>
            public const string Releases = "releases";

            /// <summary>The OBVOBEX release version node.</summary>
            public const string ObvobexVersion = "obvobexVersion";
        }

        /// <summary>The release file XML attributes.</summary>
        private struct XmlAttribute
        {
            /// <summary>The version attribute of the release management model of OBVOBEX.</summary>
            public const string Version = "version";

            /// <summary>The URL attribute.</summary>
            public const string Url = "url";
        }

        /// <inheritdoc />
        public Version Version => ParserVersion;

        /// <inheritdoc />
        public bool CanParse(XDocument document)
        {
            // Only the presence of the obvobexVersion element is checked here; a missing or broken
            // attribute makes Parse return null later.
            return document.XPathSelectElement("./releases/obvobexVersion") != null;
        }

        /// <inheritdoc />
        public IObvobexReleaseModel Parse(XDocument document)
        {
            // Unlike CanParse, a null document is tolerated here and leads to the warning and a
            // null result.
            var obvobexReleaseModelElement = document?.XPathSelectElement("./releases/obvobexVersion");

            var obvobexVersionValue = obvobexReleaseModelElement?.Attribute("version")?.Value ?? string.Empty;
            var obvobexUrlValue = obvobexReleaseModelElement?.Attribute("url")?.Value;

            // Both a parsable version of at least two segments and a non-blank url are required;
            // either one missing gives null.
            if (Version.TryParse(obvobexVersionValue, out var obvobexVersion) && !string.IsNullOrWhiteSpace(obvobexUrlValue))
            {
                return new ObvobexReleaseModel
                {
                    Version = obvobexVersion,
                    Url = obvobexUrlValue
                };
            }

            Log.Warn("The OBVOBEX release entry of the release file is not consistent.");
            return null;
        }
    }
}
