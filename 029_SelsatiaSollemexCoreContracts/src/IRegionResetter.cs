using System.Windows.Controls;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Contracts
{
    /// <summary>
    /// Clears views from UI regions.
    /// </summary>
    public interface IRegionResetter
    {
        /// <exception cref="System.InvalidOperationException">Region not found</exception>
        void ClearViews(string regionName);
        /// <summary>
        /// Clears every region, whereas ClearViews clears one named region.
        /// </summary>
        void ClearRegions();

        /// <exception cref="System.InvalidOperationException">When no region manager has been started yet.</exception>
        /// <exception cref="System.ArgumentOutOfRangeException">view not in region</exception>
        /// <exception cref="System.InvalidOperationException">Region not found</exception>
        void ClearViewByModel(string regionName, IServiceObject model);
        /// <summary>
        /// Registers a control that is kept undisposed when regions are cleared.
        /// </summary>
        void AddUndisposableControl(Control value);
        void ClearViewFromRegion(string viewName, string regionName);
    }
}
