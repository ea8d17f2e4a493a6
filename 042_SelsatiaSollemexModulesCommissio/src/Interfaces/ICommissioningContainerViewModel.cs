namespace Selsatia.Sollemex.Modules.Commissioning.Interfaces
{
    using Selsatia.Sollemex.Universal.Interfaces.ViewModels;

    /// <summary>
    /// Data context of the commissioning container view: its breadcrumb name, navigation step and help topic.
    /// </summary>
    public interface ICommissioningContainerViewModel : IViewModelBase
    {
        string HelpChapter { get; }
    }
}
