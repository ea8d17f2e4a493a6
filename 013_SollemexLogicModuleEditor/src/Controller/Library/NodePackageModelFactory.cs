/*
 * Builds node package models from manifests, either from a manifest file path or from a zip
 * archive given as a file or stream. For archives it finds the Manifest.json entry and asks the
 * parser factory for a parser matching the manifest version. It then parses with that parser and
 * sets the package Name from the assembly file name. A missing manifest, parser or parse result
 * gives null, and on the archive path each of these is logged as an error.
 */
using System.IO;
using System.IO.Compression;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Logging;
using Sollemex.LogicModule.Editor.Contracts.Public;
using log4net;

namespace Sollemex.LogicModule.Editor.Controller.Library
{
    internal class NodePackageModelFactory : INodePackageModelFactory
    {
        static readonly ILog Log = EnUsLogManager.GetLogger(typeof(NodePackageModelFactory));
        private readonly IZipFile zipFile;
        private readonly IManifestParserFactory manifestParserFactory;


        public NodePackageModelFactory(IZipFile zipFile, IManifestParserFactory manifestParserFactory)
        {
            this.zipFile = zipFile;
            this.manifestParserFactory = manifestParserFactory;
        }
 

        public INodePackageModel ParseManifest(string file)
        {
            // A null or empty path gives null without any logging.
            if (string.IsNullOrEmpty(file))
            {
                return null;
            }

            if (!File.Exists(file))
            {
                System.Diagnostics.Trace.WriteLine("Could not find path: " + file);
                return null;
            }

            // A null parser from the factory also gives null through the null-conditional call.
            return manifestParserFactory.GetParserByVersion(file)?.ParseManifest(file);
        }

        public INodePackageModel ParseManifestFromZip(string file)
        {
            INodePackageModel nodePackage = null;

            // The file stream is disposed here once parsing returns, whatever the archive wrapper
            // does with it.
            using (Stream fileStream = new FileStream(file, FileMode.Open, FileAccess.Read))
            {
                nodePackage = ParseManifestFromStream(fileStream);
            }

            return nodePackage;
        }

        public INodePackageModel ParseManifestFromStream(Stream s)
        {
            INodePackageModel nodePackage = null;

            using (var zip = this.zipFile.Open(s, ZipArchiveMode.Read))
            {
                var manifestEntry = zip["Manifest.json"];

                if (manifestEntry == null)
                {
                    Log.Error("Manifest.json not found");
                }
                else
                {
                    IManifestParser parser;
                    // Choosing the parser reads the manifest, so this stream is used up and
                    // closed, and a second stream is opened below for the actual parse.
                    using (Stream manifestContent = manifestEntry.Open())
                    {
                        parser = manifestParserFactory.GetParserByVersion(manifestEntry.FileName, manifestContent);
                    }


                    if (parser == null)
                    {
                        Log.Error("Invalid logic node package file.");
                    }
                    else
                    {
                        using (Stream manifestContent = manifestEntry.Open())
                        {
                            nodePackage = parser.ParseManifest(manifestEntry.FileName, manifestContent);
                        }

                        if (nodePackage == null)
                        {
                            Log.Error("Invalid logic node package file.");
                        }
                        else
                        {
                            // Name is overwritten from the assembly path, so Assembly
                            // bin/Vendor.Nodes.dll gives Name Vendor.Nodes. A null Assembly gives
                            // a null Name, which marks container items invalid.
                            nodePackage.Name = Path.GetFileNameWithoutExtension(nodePackage.Assembly);
                        }
                    }
                }
            }

            return nodePackage;
        }
    }
}
