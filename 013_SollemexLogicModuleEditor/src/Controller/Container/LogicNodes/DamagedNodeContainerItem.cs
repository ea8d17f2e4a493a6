/*
 * Stands for a nested zip whose manifest could not be parsed. It always reports itself invalid and
 * has a null Name, and its ToString shows only the archive file name. ExtractTo and CreateNodePath
 * always throw NotSupportedException.
 */
using System;
using Sollemex.LogicModule.Editor.ViewModels;

namespace Sollemex.LogicModule.Editor.Controller.Container.LogicNodes
{
    internal class DamagedNodeContainerItem : INodeContainerItem
    {
        private readonly string zipFileName;

        public DamagedNodeContainerItem(string zipFileName)
        {
            this.zipFileName = zipFileName;
        }

        public bool IsInvalid => true;

        public string Name => null;

        public override string ToString()
        {
            return this.zipFileName;
        }

        public void ExtractTo(string path)
        {
            throw new NotSupportedException($"The file {this.zipFileName} not a valid node package");
        }

        public string CreateNodePath(string baseDir)
        {
            throw new NotSupportedException($"The file {this.zipFileName} not a valid node package");
        }
    }
}
