/*
 * Stands for a dropped file that could not be opened for reading. It is always invalid with a null
 * Name, its ToString fills the FileIsNotAccessible resource text with the file name, and ExtractTo
 * and CreateNodePath always throw NotSupportedException.
 */
using System;
using Sollemex.LogicModule.Editor.ViewModels;
using Sollemex.LogicModule.Editor.Properties;

namespace Sollemex.LogicModule.Editor.Controller.Container.LogicNodes
{
    internal class NotAccessibleContainerItem : INodeContainerItem
    {
        private readonly string zipFileName;

        public NotAccessibleContainerItem(string zipFileName)
        {
            this.zipFileName = zipFileName;
        }

        public bool IsInvalid => true;

        public string Name => null;

        public override string ToString()
        {
            return string.Format(Resources.FileIsNotAccessible, this.zipFileName);
        }


        public void ExtractTo(string path)
        {
            throw new NotSupportedException($"The file {this.zipFileName} is not accessible.");
        }


        public string CreateNodePath(string baseDir)
        {
            throw new NotSupportedException($"The file {this.zipFileName} is not accessible.");
        }
    }
}
