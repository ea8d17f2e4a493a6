/*
 * Wraps one license file so its content can be passed on as a stream. The constructor keeps a
 * MemoryFile built from the given file access item, along with that item's file name, and
 * GetStream opens the stored item.
 */
using System.IO;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Sollemex.LogicModule.Editor.ViewModels;

namespace Sollemex.LogicModule.Editor.Controller.Container.Licenses
{
    internal class LicenseContainerItem : ILicenseContainerItem
    {
        private readonly IFileAccessItem accessItem;

        public LicenseContainerItem(IFileAccessItem fileAccessItem)
        {
            this.accessItem = new MemoryFile(fileAccessItem);
            this.Name = fileAccessItem.FileName;
        }

        public string Name { get; }

        public Stream GetStream()
        {
            return this.accessItem.Open();
        }
    }
}
