/*
 * Adapts a delegate to IKnxDataPointViewModelFactory. Create forwards each model to that delegate
 * and returns whatever it produces.
 */
using System;
using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;
using Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.ViewModels.KnxGaDataPoints
{
    public class KnxDataPointViewModelFactory : IKnxDataPointViewModelFactory
    {
        private readonly Func<IKnxDataPointModel, IKnxDataPointViewModel>
            createDataPointViewModel;

        public KnxDataPointViewModelFactory(
            Func<IKnxDataPointModel, IKnxDataPointViewModel> createDataPointViewModel)
        {
            this.createDataPointViewModel = createDataPointViewModel;
        }

        /// <summary>
        /// No caching or checks happen here, so repeated calls with the same model return whatever
        /// the delegate gives each time.
        /// </summary>
        public IKnxDataPointViewModel Create(IKnxDataPointModel model)
        {
            return createDataPointViewModel(model);
        }
    }
}
