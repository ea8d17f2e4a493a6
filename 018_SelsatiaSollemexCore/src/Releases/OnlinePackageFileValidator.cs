namespace Selsatia.Sollemex.Core.Releases
{
    using Contracts.Releases;
    using Selsatia.Sollemex.Core.Interfaces.Releases;
    using Selsatia.Sollemex.Universal.Helper;
    using Selsatia.Sollemex.Universal.Logging;

    using log4net;

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using System.Xml.XPath;

    /// <summary>A service that provides validator functions for the device package release file.</summary>
    public class OnlinePackageFileValidator : IOnlinePackageFileValidator
    {
        /// <summary>Defines the log message system.</summary>
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(OnlineReleaseFileProvider));

        /// <summary>The fallback device package change index mark.</summary>
        // ReSharper disable once InconsistentNaming
        private const int FallbackChangeIndex = 0;

        /// <summary>A provider that reads the content of a file path.</summary>
        private readonly IFileService fileService;

        /// <summary>The list of available release parsers.</summary>
        private readonly IEnumerable<IReleaseParser> releaseParsers;

        /// <summary>The release file XML tags and attributes.</summary>
        private struct XmlName
        {
            /// <summary>The root node of the XML file.</summary>
            public const string NodeReleases = "releases";

            /// <summary>The attribute for specifying the version of the release file.</summary>
            public const string AttributeVersion = "version";

            /// <summary>The version attribute of the release management model of OBVOBEX..</summary>
            public const string AttributeChangeIndex = "changeIndex";
        }

        /// <summary>Initializes a new instance of the <see cref="OnlinePackageFileValidator"/> class.</summary>
        /// <param name="fileService">The file service.</param>
        /// <param name="releaseParsers">The release parsers.</param>
        public OnlinePackageFileValidator(IFileService fileService, IEnumerable<IReleaseParser> releaseParsers)
        {
            this.fileService = fileService;
            this.releaseParsers = releaseParsers;
        }

        /// <inheritdoc />
        public XDocument GetValidFile(string content, out int changeIndex)
        {
            // Any exception from parsing or validation is logged and turned into a null result
            // with change index -1, so callers only need a null check.
            try
            {
                var document = this.fileService.ParseFile(content);
                // A null parse result and a failed validation are treated alike: both fall through
                // to the warning and the -1 result.
                if (document != null && this.ValidateFile(document, out changeIndex))
                {
                    return document;
                }

                Log.Warn("Online packages list is not readable.");
            }
            catch (Exception e)
            {
                Log.Error($"Error while reading online packages file ({e}).");
            }

            changeIndex = -1;
            return null;
        }

        /// <inheritdoc />
        public bool ValidateFile(XDocument document, out int changeIndex)
        {
            if (this.TryGetVersion(document, out var version))
            {
                // Only parsers whose Version equals the file's version attribute are consulted; a
                // "1.0" file matches a parser with Version 1.0, but "1.0.0" does not, because
                // Version.Equals compares the build segment too.
                var parsers = this.releaseParsers.Where(parser => parser.Version.Equals(version)).ToList();

                // The file is rejected when no parser matches its version, and every matching
                // parser must accept the document, not just one.
                if (parsers.Any() && parsers.All(parser => parser.CanParse(document)))
                {
                    // A valid file without a readable changeIndex attribute still passes, with
                    // index 0, so it never counts as newer than a local index of 0 or more.
                    changeIndex = this.TryGetChangeIndex(document, out var index) ? index : FallbackChangeIndex;
                    return true;
                }
            }
            else
            {
                // A file with a version but no fitting parser returns false without logging here;
                // only a missing or unparsable version is logged.
                Log.Error($"Error while reading online packages file (no valid version information found).");
            }

            changeIndex = -1;
            return false;
        }

        /// <inheritdoc />
        public bool TryGetChangeIndex(XDocument document, out int changeIndex)
        {
            // A missing document, root or attribute becomes an empty string, which int.TryParse
            // rejects, so the result is false with changeIndex 0.
            string firstValue = document?.XPathSelectElement("./releases")?.Attribute("changeIndex")?.Value ?? string.Empty;
            return int.TryParse(firstValue, out changeIndex);
        }

        /// <summary>Tries to get the version of the release file.</summary>
        /// <param name="document">The document.</param>
        /// <param name="version">The version.</param>
        /// <returns>True, if a version was found.</returns>
        private bool TryGetVersion(XDocument document, out Version version)
        {
            string firstValue = document?.XPathSelectElement("./releases")?.Attribute("version")?.Value ?? string.Empty;
            // The version needs at least two segments, such as "1.0"; a single number such as "1"
            // fails to parse.
            return Version.TryParse(firstValue, out version);
        }
    }
}
