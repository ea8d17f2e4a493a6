/*
 * Reports whether initial navigation is needed and performs it, optionally without a breadcrumb.
 */
namespace Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps
{
    public interface IInitialNavigation
    {
        bool NeedsInitialNavigation();
        void Navigate(bool withoutBreadCrumb);
    }
}
