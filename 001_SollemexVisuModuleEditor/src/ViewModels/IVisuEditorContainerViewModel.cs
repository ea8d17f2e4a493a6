using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;

namespace Sollemex.VisuModule.Editor.ViewModels
{
    /// <summary>
    /// The view model of the container view that hosts the editor content.
    /// </summary>
    public interface IVisuEditorContainerViewModel
    {
        IIdObject Id { get; }
    }
}
