using System.Windows.Input;

namespace Selsatia.Sollemex.Core.Contracts.Navigation
{
    /// <summary>
    /// Contract for an object, which describes a navigation item
    /// for navigation lists etc.
    /// </summary>
    public interface INavigationInformation
    {
        /// <summary>
        /// Text and command for the navigation list.
        /// </summary>
        string Description { get; }

        ICommand GoTo { get; }

        /// <summary>
        /// Gets the state of this scenario, for example enabled or disabled.
        /// </summary>
        /// <returns>The state of this scenario.</returns>
        bool GetState();
    }
}
