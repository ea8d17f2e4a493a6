/*
 * Lets a tile container report, or be told, whether all ghost placeholders are currently in view.
 */
namespace Selsatia.Sollemex.Universal.Interfaces.Helper
{
    public interface ITileContainerViewModel
    {
        bool AllGhostsAreInView { get; set; }
    }
}
