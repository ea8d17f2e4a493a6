namespace Selsatia.Sollemex.Interactivity.RePositioning
{
    /// <summary>
    /// A hit area over a laid-out item, carrying the item's view model.
    /// </summary>
    public interface IUielementRasterItem : IRasterItem
    {
        object DataContext { get; }
    }
}
