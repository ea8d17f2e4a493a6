using System.ComponentModel;

namespace Selsatia.Sollemex.Core.Contracts.Navigation
{
    /// <summary>
    /// Contract for a breadcrumb name. This interface contains the
    /// information needed for the view and also some logic to check
    /// whether the actual item has been changed and the name in the
    /// breadcrumb therefore is outdated.
    /// </summary>
    public interface IBreadCrumbName : INotifyPropertyChanged
    {
        /// <summary>
        /// Display text for the breadcrumb; may change while the item changes.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Checks if this breadcrumb name refers to the given item.
        /// </summary>
        /// <param name="item">The item to check</param>
        /// <returns>True, if the breadcrumb name refers to the given item, otherwise false.</returns>
        bool Is(INotifyPropertyChanged item);
    }
}
