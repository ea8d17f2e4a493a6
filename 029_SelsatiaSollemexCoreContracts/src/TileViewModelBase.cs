using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Mvvm;

namespace Selsatia.Sollemex.Core.Contracts
{
    /// <summary>
    /// Base for tile view models that may be tied to an application settings model. A tile is
    /// enabled when it has no model or when its model is active.
    /// </summary>
    public class TileViewModelBase : NotifyBindableBase
    {
        public TileViewModelBase()
        {

        }

        public TileViewModelBase(IApplicationSettingsModel model)
        {
            Model = model;

            if (model != null)
            {
                // Observes the model's IsActive and raises a change for IsEnabled so that bindings
                // refresh; without a model, no observer is created.
                PropertyObserverFactory.CreateStatic(model, () => model.IsActive, mdl => OnPropertyChanged(() => IsEnabled)).Register(this);
            }
        }

        public bool IsEnabled
        {
            get { return Model == null || Model.IsActive; }
        }

        public IApplicationSettingsModel Model { get; }
    }
}
