/*
 * Hooks the licensing feature into the shell's UI: when Prism initializes the module, Initialize
 * registers the LicenseTile view type with the "ProjectTilesRegion" region through the injected
 * region manager wrapper, which is kept only for that call.
 */
using Selsatia.Sollemex.Core.Licensing.Views;
using Selsatia.Sollemex.Universal.Interfaces;
using Prism.Modularity;
using Prism.Regions;

namespace Selsatia.Sollemex.Core.Licensing
{
    /// <summary>
    /// Module Registration File
    /// </summary>
    public class CoreLicensingModule : IModule
    {
        #region Fields

        private readonly IRegionManagerWrapper regionManager;

        #endregion

        #region Constructors

        /// <inheritdoc />
        public CoreLicensingModule(IRegionManagerWrapper regionManager)
        {
            this.regionManager = regionManager;
        }

        #endregion

        #region Methods

        /// <inheritdoc />
        public void Initialize()
        {
            // The region name is matched as an exact string against the region the host declares.
            regionManager.RegisterViewWithRegion(
                "ProjectTilesRegion",
                typeof(LicenseTile));
        }

        #endregion
    }
}
