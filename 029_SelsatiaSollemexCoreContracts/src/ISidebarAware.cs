/*
 * Shows a view's leaf content, optionally without a breadcrumb.
 */
namespace Selsatia.Sollemex.Core.Contracts
{
    public interface ISidebarAware
    {
        void ShowLeafContent(bool withoutBreadCrumb = false);        
    }
}
