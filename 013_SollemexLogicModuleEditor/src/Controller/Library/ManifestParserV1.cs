/*
 * Parses a manifest into a node package model through the base class's Parse, reading from the
 * given stream or, when none is passed, from the file path. On success it sets the package's
 * folder and name from the file's location.
 */
using System.IO;
using Sollemex.LogicModule.Editor.Contracts.Public;
using Sollemex.LogicModule.Editor.Models;
using Sollemex.LogicModule.Editor.Contracts;

namespace Sollemex.LogicModule.Editor.Controller.Library
{
    internal class ManifestParserV1 : ManifestParserBase, IManifestParser
    {
        public INodePackageModel ParseManifest(string file, Stream content = null)
        {
            var node = Parse<NodePackageModel>(() =>
            {
                if (content == null)
                {
                    return new StreamReader(file);
                }

                return new StreamReader(content);
            }, file);

            if (node != null)
            {
                node.Folder = Directory.GetParent(file)?.FullName;
                // The name is the grandparent folder of the file: for "a/pkg/manifest/m.json",
                // Folder is "a/pkg/manifest" and Name is "pkg".
                node.Name = Directory.GetParent(file)?.Parent?.Name;
                return node;
            }

            return null;
        }
    }
}
