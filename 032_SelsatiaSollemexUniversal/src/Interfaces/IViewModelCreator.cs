namespace Selsatia.Sollemex.Universal.Interfaces
{
    /// <summary>
    /// Creates the view model that shows one model.
    /// </summary>
    public interface IViewModelCreator<in TModel, out TViewModel>
    {
        TViewModel Create(TModel model);
    }
}
