/*
 * Describes a container item whose license content is read as a Stream through GetStream.
 */
namespace Sollemex.LogicModule.Editor.ViewModels
{
    using System.IO;

    public interface ILicenseContainerItem : IContainerItem
    {
        Stream GetStream();
    }
}
