/*
 * View model of a project settings tab for the functional channels module. It wraps an
 * IFunctionalChannelsSettingsModel and passes on its entity name and active state. It also
 * provides a fixed title from resources, an icon resource name, a sort index for the tab and a
 * read-write Index held through NotifyBindableBase. Saving hands the wrapped model to the
 * repository given by the caller.
 */
namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.ViewModels
{
    using System;
    using System.Resources;
    using System.Windows.Input;

    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Contracts.DeviceFactory;
    using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
    using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces;
    using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Properties;
    using Selsatia.Sollemex.Universal.Collections;
    using Selsatia.Sollemex.Universal.Mvvm;

    using Prism.Regions;

    public class FunctionalChannelsSettingsViewModel : NotifyBindableBase, IFunctionalChannelsSettingsViewModel, IProjectScopeTabViewModel
    {
        private readonly IFunctionalChannelsSettingsModel model;

        private readonly IObvobexApplicationObserver obvobexApplicationObserver;

        private readonly IProjectPartService projectPartService;

        public IObvobexApplicationObserver ApplicationObserver => obvobexApplicationObserver;

        /// <summary>
        /// When the model is inactive this is true without asking the observer, because of
        /// short-circuit evaluation. Example: IsActive false gives true; IsActive true with an
        /// observer reporting false gives false.
        /// </summary>
        public bool IsChangeAble
        {
            get
            {
                return !Model.IsActive || ApplicationObserver.IsChangeAble;
            }
        }

        public bool IsSelectedDefault
        {
            get
            {
                return false;
            }
        }

        public string HeaderIconResourceName => "SelsatiaIconFunctionsTimerAndScenes";

        public string Title => Resources.FunctionalChannelsSettingsName;

        public IFunctionalChannelsSettingsModel Model => model;

        public ICommand AddCommand { get; private set; }

        public IObservableCollection<IFunctionalItemViewModel> Children { get; private set; }

        public string Name => Model.EntityName;

        public ICommand DeleteCommand { get; private set; }

        public bool IsActive
        {
            get
            {
                return model.IsActive;
            }
        }

        public int SortIndex => 2;

        /// <summary>
        /// Unlike the other properties, Index is read-write and goes through the base class's Get
        /// and Set rather than a field.
        /// </summary>
        public int Index
        {
            get
            {
                return Get<int>();
            }
            set
            {
                Set(value);
            }
        }

        /// <summary>
        /// Saving writes only the wrapped model, through repository.Update; no other state of this
        /// view model is persisted.
        /// </summary>
        public void SaveChanges(IRepository repository)
        {
            EnableTimerAndScenes(repository);
        }

        private void EnableTimerAndScenes(IRepository repository)
        {
            repository.Update(model);
        }
    }
}
