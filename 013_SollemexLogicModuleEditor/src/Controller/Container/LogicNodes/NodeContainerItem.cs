/*
 * Represents a node package found inside a container archive, pairing its parsed manifest model
 * with an open archive of the package. A null model, or a model without a name, makes Name null
 * and so marks the item invalid. ExtractTo unpacks the archive into a folder, and CreateNodePath
 * places the package in a name and version folder under a base directory.
 */
using System;
using System.IO;
using System.IO.Compression;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Sollemex.LogicModule.Editor.Contracts.Public;
using Sollemex.LogicModule.Editor.ViewModels;

namespace Sollemex.LogicModule.Editor.Controller.Container.LogicNodes
{
    internal class NodeContainerItem : INodeContainerItem
    {
        private IFileAccess zip;
        public NodeContainerItem(INodePackageModel nodePackageFromZip, IFileAccess innerZip)
        {
            this.zip = innerZip;
            this.NodePackageModel = nodePackageFromZip;
        }

        public string Name => NodePackageModel?.Name;

        public bool IsInvalid => this.Name == null;

        INodePackageModel NodePackageModel { get; }

        public void ExtractTo(string path)
        {
            this.zip.ExtractToDirectory(path);
            // The inner archive is disposed and cleared right after unpacking, so the item holds
            // nothing open afterwards.
            this.zip.Dispose();
            this.zip = null;
        }

        public override string ToString()
        {
            return this.Name + " Version: " + this.NodePackageModel.Version;
        }


        public string CreateNodePath(string baseDir)
        {
            return CombineWithinBase(baseDir, this.NodePackageModel.Name, this.NodePackageModel.Version);
        }

        private static string CombineWithinBase(string baseDir, string name, string version)
        {
            var path = Path.Combine(baseDir, name, version);
            var root = Path.GetFullPath(string.IsNullOrEmpty(baseDir) ? "." : baseDir)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // Both paths are made full first, so relative parts such as .. in the name or version
            // are resolved before the prefix check.
            if (!Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidOperationException($"The node package {name} version {version} does not resolve to a folder inside the library folder.");
            }

            return path;
        }
    }
}
