/*
 * Wraps a service object for display as the final step of a navigation path, exposing its name, an
 * icon resource, its Id and a command that returns to the "OpenedProject" history entry. The
 * constructor stores the services before calling SetProperties, because SetProperties resolves
 * icons through them. SetProperties tests the model against several interfaces; each match sets a
 * bindable property and, for name and icon id, registers an observer that keeps the property in
 * step with later model changes. GetModel lets callers read the wrapped object back as a more
 * specific type.
 */
using System.ComponentModel;
using System.Windows.Input;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Icons;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Mvvm;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.ViewModel
{
    public class FinalNavigationStepViewModelBase : NotifyBindableBase, IFinalNavigationStepViewModelBase
    {
        private readonly IVisualizationIconResolver visualizationIconResolver;
        private readonly INavigationRequestPerformer navigationRequestPerformer;
        private readonly INavigationService navigationService;
        private readonly IDeviceIconReceiver deviceIconReceiver;
        /// <summary>
        /// Assigned once in SetProperties; Id and GetModel read it, and Id throws if it were still
        /// null.
        /// </summary>
        private IServiceObject model;

        public FinalNavigationStepViewModelBase(IServiceObject serviceObject, IVisualizationIconResolver visualizationIconResolver,
            INavigationRequestPerformer navigationRequestPerformer, INavigationService navigationService,
            IDeviceIconReceiver deviceIconReceiver)
        {
            this.visualizationIconResolver = visualizationIconResolver;
            this.navigationRequestPerformer = navigationRequestPerformer;
            this.navigationService = navigationService;
            this.deviceIconReceiver = deviceIconReceiver;
            // Must run after the fields above are set, since SetProperties uses deviceIconReceiver
            // and visualizationIconResolver.
            SetProperties(serviceObject);

            GoToMainPage = new RelayCommand(NavigateMainPage);
        }

        public string EntityName
        {
            get => Get<string>();
            private set => Set(value);
        }

        public IIdObject Id => model.Id;

        public ICommand GoToMainPage { get; }

        public string IconResource
        {
            get => Get<string>();
            private set => Set(value);
        }

        private IServiceObject Model => model;

        /// <summary>
        /// Returns null when the wrapped object is not of type T rather than throwing.
        /// </summary>
        public T GetModel<T>() where T : class
        {
            return Model as T;
        }

        private void NavigateMainPage(object obj)
        {
            // Moves back through the navigation history to the entry named "OpenedProject" instead
            // of opening a new page.
            navigationRequestPerformer.MoveBackIntoHistoryTo("OpenedProject");
        }

        private void SetProperties(IServiceObject serviceObject)
        {
            model = serviceObject;

            // The device-type icon is set first; if the model is also a visualization element
            // host, the block at the end overwrites IconResource with the icon id's resource.
            if (model is IPhysicalDeviceModel physicalDeviceModel)
            {
                IconResource = deviceIconReceiver.GetDeviceIconResource(physicalDeviceModel.Type);
            }

            // The name is shown and tracked only when the model also raises property changes;
            // otherwise EntityName stays null.
            if (model is INamedEntity nameEntity && nameEntity is INotifyPropertyChanged notifyPropertyChangedEvent)
            {
                EntityName = nameEntity.EntityName;

                PropertyObserverFactory.CreateStatic((INotifyPropertyChanged) nameEntity, () => nameEntity.EntityName,
                    changedModel => { EntityName = ((INamedEntity) changedModel)?.EntityName; }).Register(this);
            }

            if (model is IVisualizationElementHostModel visualizationElementHostModel)
            {
                SetIconResource(visualizationElementHostModel.IconId);

                // Re-resolves the icon through the resolver whenever the model's IconId changes,
                // so the shown icon follows edits.
                PropertyObserverFactory.CreateStatic((INotifyPropertyChanged) visualizationElementHostModel, () => visualizationElementHostModel.IconId,
                    changedModel => { SetIconResource(((IVisualizationElementHostModel) changedModel).IconId); }).Register(this);
            }
        }

        private void SetIconResource(string iconId)
        {
            IconResource = visualizationIconResolver.GetIconResourceKey(iconId);
        }
    }
}
