/*
 * Reads only the package format version from a node package manifest, taking it from the given
 * stream when one is passed and from the file path otherwise.
 */
using System;
using System.IO;
using Sollemex.LogicModule.Editor.Utility;
using Selsatia.Sollemex.Universal.Logging;
using log4net;

namespace Sollemex.LogicModule.Editor.Controller.Library
{
    internal class NodePackageVersionProvider : ManifestParserBase, INodePackageVersionProvider
    {
        static readonly ILog Log = EnUsLogManager.GetLogger(typeof(NodePackageVersionProvider));
        public Version GetVersion(string manifestFile, Stream manifestContent = null)
        {
            try
            {
                var parsed = Parse<NodePackageModelVersion>(() => { if(manifestContent == null) return new StreamReader(manifestFile); return new StreamReader(manifestContent); }, manifestFile);
                // A null parse result gives null, and a string like 2.1 becomes Version 2.1. A
                // missing or malformed string makes the Version constructor throw, which is logged
                // and rethrown.
                return parsed == null ? null : new Version(parsed.PackageFormatVersion);
            }
            catch (Exception ex)
            {
                Log.Error("Failed to get version from node package.", ex);
                throw;
            }
        }

        public class NodePackageModelVersion
        {
            public string PackageFormatVersion { get; set; }
        }
    }
}
