namespace Selsatia.Sollemex.Core.Ui.Common
{
    /// <summary>
    /// The list of feature toggles.
    /// </summary>
    public interface IFeatureToggleListViewModel
    {
    }
}
