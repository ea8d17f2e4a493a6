namespace Selsatia.Sollemex.Modules.KNXDataPoint
{
    using Core.Ui.DataPoints.Views;
    using Prism.Modularity;
    using Prism.Regions;
    using Universal.Interfaces;
    using View;

    /// <summary>
    ///     The knx data point module.
    /// </summary>
    public class KnxDataPointModule : IModule
    {
        private readonly IRegionManagerWrapper regionManager;

        /// <summary>
        ///     Initializes a new instance of the <see cref="KnxDataPointModule" /> class.
        /// </summary>
        /// <param name="regionManager">
        ///     The region manager.
        /// </param>
        public KnxDataPointModule(IRegionManagerWrapper regionManager)
        {
            this.regionManager = regionManager;
        }

        /// <summary>
        ///     Initializes this instance.
        /// </summary>
        public void Initialize()
        {
            // Region names are plain strings and must match the names the regions are declared
            // under; a mismatch is not caught at compile time.
            this.regionManager.RegisterViewWithRegion("DataPointCollectionRegion", typeof(DataPointContainerView));
            this.regionManager.RegisterViewWithRegion("FieldBusAddressInfoRegion", typeof(KnxGroupAddressInformationList));
        }
    }
}
