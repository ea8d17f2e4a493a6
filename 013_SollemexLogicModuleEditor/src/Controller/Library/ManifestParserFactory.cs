using System;
using System.Globalization;
using System.IO;
using Autofac.Features.Indexed;
using Sollemex.LogicModule.Editor.Models;

namespace Sollemex.LogicModule.Editor.Controller.Library
{
    /// <summary>
    /// Picks the manifest parser by the major number of the manifest's package format version; the parsers are
    /// registered keyed by that number. A manifest without a readable version or of an unknown version gets none.
    /// </summary>
    internal class ManifestParserFactory : ManifestParserBase, IManifestParserFactory
    {
        private readonly IIndex<int, IManifestParser> parsers;

        public ManifestParserFactory(IIndex<int, IManifestParser> parsers)
        {
            this.parsers = parsers;
        }

        public IManifestParser GetParserByVersion(string file, Stream content = null)
        {
            var manifest = this.Parse<NodePackageModel>(() => content == null ? new StreamReader(file) : new StreamReader(content), file);
            if (manifest?.PackageFormatVersion == null
                || !int.TryParse(manifest.PackageFormatVersion.Split('.')[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out var majorVersion))
            {
                return null;
            }

            return this.parsers.TryGetValue(majorVersion, out var parser) ? parser : null;
        }
    }
}
