namespace Sollemex.LogicModule.Editor.ViewModels
{
    using Selsatia.Sollemex.Universal.Interfaces.Core;

    /// <summary>
    /// Creates the logic page management view model on navigation; the management view takes it as its data context.
    /// </summary>
    public interface ILogicPageManagementViewModelIncarnator<out TViewModel> : IViewModelIncarnator<TViewModel> where TViewModel : class
    {
    }
}
