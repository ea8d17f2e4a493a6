/*
 * Loads the locally stored release XML from a fixed path under the common information directory
 * and hands it back only if it can be read. ReadLocalReleaseFile first calls
 * ValidateLocalReleaseFile, which reads the version attribute of the root "releases" element and
 * picks the registered parsers for that version. The document is accepted when at least one parser
 * matches and every matching parser reports it can parse it. If validation gives nothing while the
 * file still exists, the file is deleted and null is returned, so an unreadable copy does not stay
 * on disk. Any exception during validation is logged and handled like an unreadable file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using Selsatia.Sollemex.Core.Contracts.Releases;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Logging;
using log4net;

namespace Selsatia.Sollemex.Core.Releases
{
    /// <summary>
    /// <inheritdoc cref="IOfflineReleaseFileProvider" />
    /// </summary>
    public class OfflineReleaseFileProvider : IOfflineReleaseFileProvider
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(OfflineReleaseFileProvider));

        private static readonly string FilePath = Path.Combine(ApplicationPaths.CommonInformations, "Releases.xml");

        private readonly IEnumerable<IReleaseParser> releaseParsers;
        private readonly IFileService fileService;

        /// <summary>
        /// Initializes a new instance of the <see cref="OfflineReleaseFileProvider" /> class.
        /// </summary>
        /// <param name="releaseParsers">The release parsers.</param>
        /// <param name="fileService">The file service.</param>
        public OfflineReleaseFileProvider(IEnumerable<IReleaseParser> releaseParsers, IFileService fileService)
        {
            this.releaseParsers = releaseParsers;
            this.fileService = fileService;
        }

        /// <inheritdoc />
        public XDocument ReadLocalReleaseFile()
        {
            var xDocument = this.ValidateLocalReleaseFile();

            // A missing file also yields null, but no delete is attempted; deletion runs only when
            // validation failed on a file that exists.
            if (xDocument == null && this.fileService.FileExists(FilePath))
            {
                try
                {
                    this.fileService.FileDelete(FilePath);
                }
                catch (Exception e)
                {
                    // A failed delete is only logged; the caller still gets null.
                    Log.Error($"Error while deleting corrupted local release file ({e}).");
                }

                return null;
            }

            return xDocument;
        }

        /// <summary>
        /// Validates the local release file.
        /// </summary>
        private XDocument ValidateLocalReleaseFile()
        {
            try
            {
                if (this.fileService.FileExists(FilePath))
                {
                    var localDoc = this.fileService.LoadFile(FilePath);
                    // A missing element, missing attribute or unparsable text becomes the empty
                    // string, which fails TryParse and falls back to 1.0; for example
                    // version="2.1" gives 2.1, while no attribute gives 1.0.
                    if (!Version.TryParse(localDoc?.XPathSelectElement("./" + XmlElement.Releases)?.Attribute(XmlAttribute.Version)?.Value ?? string.Empty, out var version))
                    {
                        version = new Version(1, 0);
                    }

                    var releaseParsers = this.releaseParsers.Where(parser => parser.Version.Equals(version)).ToList();
                    // Any() is required because All() on an empty list is true, which would accept
                    // a file whose version has no parser.
                    if (releaseParsers.Any() && releaseParsers.All(parser => parser.CanParse(localDoc)))
                    {
                        return localDoc;
                    }

                    Log.Warn("Local release file is not readable.");
                }
            }
            catch (Exception e)
            {
                Log.Error($"Error while reading local release file ({e}).");
            }

            return null;
        }

        private struct XmlElement
        {
            public const string Releases = "releases";
        }

        private struct XmlAttribute
        {
            public const string Version = "version";
        }
    }
}
