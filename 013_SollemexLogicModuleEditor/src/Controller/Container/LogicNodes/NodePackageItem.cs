/*
 * Represents a node package that is itself a zip file on disk, pairing the manifest model parsed
 * from it with its FileInfo. ExtractTo unpacks the whole file into the given folder, and
 * CreateNodePath builds the package folder under a base directory.
 */
using System;
using System.IO;
using Sollemex.LogicModule.Editor.ViewModels;
using Sollemex.LogicModule.Editor.Contracts.Public;
using ZipFile = System.IO.Compression.ZipFile;

namespace Sollemex.LogicModule.Editor.Controller.Container.LogicNodes
{
    internal class NodePackageItem : INodeContainerItem
    {
        private readonly FileInfo file;
        public NodePackageItem(INodePackageModel nodePackageFromFile, FileInfo file)
        {
            this.file = file;
            this.NodePackageModel = nodePackageFromFile;
        }

        public string Name => NodePackageModel?.Name;

        public bool IsInvalid => this.Name == null;

        INodePackageModel NodePackageModel { get; }

        public override string ToString()
        {
            return this.Name + " Version: " + this.NodePackageModel.Version;
        }

        public void ExtractTo(string path)
        {
            ZipFile.ExtractToDirectory(this.file.FullName, path);
        }

        public string CreateNodePath(string baseDir)
        {
            return CombineWithinBase(baseDir, this.NodePackageModel.Name, this.NodePackageModel.Version);
        }

        private static string CombineWithinBase(string baseDir, string name, string version)
        {
            var path = Path.Combine(baseDir, name, version);
            // The root gets exactly one trailing separator, so a sibling such as C:\Lib2 does not
            // count as inside C:\Lib. An empty base resolves to the current directory.
            var root = Path.GetFullPath(string.IsNullOrEmpty(baseDir) ? "." : baseDir)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // Example: base C:\Lib, name Foo and version 1.0 give C:\Lib\Foo\1.0, which starts
            // with C:\Lib\ and is returned. Name ..\Foo resolves to C:\Foo\1.0 and throws.
            if (!Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidOperationException($"The node package {name} version {version} does not resolve to a folder inside the library folder.");
            }

            return path;
        }
    }
}
