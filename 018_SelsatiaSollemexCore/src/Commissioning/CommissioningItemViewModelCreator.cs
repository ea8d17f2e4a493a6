namespace Selsatia.Sollemex.Core.Commissioning
{
    using System;
    using Selsatia.Sollemex.Core.Contracts.Commissioning;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Universal.Interfaces;

    /// <inheritdoc cref="IViewModelCreator{TKey,TViewModel}"/>
    public class CommissioningItemViewModelCreator : IViewModelCreator<IPhysicalDeviceModel, ICommissioningItemViewModel>
    {
        /// <summary>
        /// Factory that builds one view model for each device model.
        /// </summary>
        private readonly Func<IPhysicalDeviceModel, ICommissioningItemViewModel> creator;

        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="CommissioningItemViewModelCreator"/> Klasse.
        /// </summary>
        /// <param name="creator">Erstellt <see cref="ICommissioningItemViewModel"/>s aus <see cref="IPhysicalDeviceModel"/>s</param>
        public CommissioningItemViewModelCreator(Func<IPhysicalDeviceModel, ICommissioningItemViewModel> creator)
        {
            this.creator = creator;
        }

        /// <summary>
        /// Erstellt ein <see cref="ICommissioningItemViewModel" /> aus einem <see cref="IPhysicalDeviceModel" />
        /// </summary>
        /// <param name="model">Das Modell.</param>
        /// <returns>Das neu erstelle ViewModel.</returns>
        public ICommissioningItemViewModel Create(IPhysicalDeviceModel model)
        {
            // Returns whatever the factory returns; no caching, so each call gives a new instance
            // when the factory creates one.
            return this.creator(model);
        }
    }
}
