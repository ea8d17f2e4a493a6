/*
 * Edits the display name of a channel view and lists one view model for each datapoint view the
 * datapoint service returns for that channel. Name starts from the model's ChannelName and follows
 * later ChannelName changes. Edits to Name stay local until SaveCommand copies them to the model,
 * persists it through a new repository and raises the model's ChannelName change. Datapoint view
 * models are built once, in the constructor, with the channel name at that moment.
 */
namespace Sollemex.VisuModule.Editor.ViewModels
{
    using Autofac;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Ui.Interfaces.DataPoints;
    using Selsatia.Sollemex.Universal;
    using Sollemex.VisuModule.Editor.Models;
    using Sollemex.VisuModule.Editor.Operations;
    using Microsoft.Practices.Prism.ViewModel;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

    public class ChannelViewSideBarViewModel : NotificationObject, IChannelViewSideBarViewModel
    {
        private readonly IRepositoryFactory repositoryFactory;
        private readonly ILifetimeScope lifetimeScope;
        private readonly IDatapointService datapointService;
        private readonly IEnumerable<IDataPointListViewModel> dataPointLists; 
        private readonly ChannelView channelModel;
        private readonly List<DatapointViewViewModel> datapointViews;

        private string name = string.Empty;

        public ChannelViewSideBarViewModel(
            ChannelView channelModel,
            IRepositoryFactory repositoryFactory,
            ILifetimeScope lifetimeScope,
            IDatapointService datapointService, 
            IEnumerable<IDataPointListViewModel> dataPointLists)
        {
            this.repositoryFactory = repositoryFactory;
            this.lifetimeScope = lifetimeScope;
            this.datapointService = datapointService;
            this.dataPointLists = dataPointLists;
            this.channelModel = channelModel;
            this.name = this.channelModel.ChannelName;
            // PropertyChangedEventManager holds the subscription weakly, so the model does not
            // keep this view model alive, and only ChannelName changes are forwarded. Such a
            // change replaces any unsaved edit in Name.
            PropertyChangedEventManager.AddHandler(
                this.channelModel,
                (sender, args) =>
                {
                    this.Name = this.channelModel.ChannelName;
                },
                "ChannelName");
            // Runs last because MakeViewModels reads the service, scope, lists and model that are
            // assigned above.
            this.datapointViews = this.MakeViewModels();
        }

        public ChannelView Model
        {
            get { return this.channelModel; }
        }

        public ILifetimeScope LifetimeScope
        {
            get { return this.lifetimeScope; }
        }

        public string Name
        {
            get
            {
                return this.name;
            }

            set
            {
                if (this.name != value)
                {
                    this.name = value;
                    this.RaisePropertyChanged(() => this.Name);
                }
            }
        }

        public List<DatapointViewViewModel> DatapointViews
        {
            get
            {
                return this.datapointViews;
            }
        }

        public System.Windows.Input.ICommand SaveCommand
        {
            // Each read builds a new command; its parameter is ignored.
            get { return new RelayCommand(ignored => this.SaveModel()); }
        }

        /// <summary>
        /// The repository lives only for this one save and is disposed afterwards. The change is
        /// raised after saving, so listeners, this view model's own handler among them, see the
        /// stored name; that handler sets the same value, so Name raises nothing again.
        /// </summary>
        private void SaveModel()
        {
            this.Model.ChannelName = this.name;

            using (var repository = this.repositoryFactory.CreateRepository())
            {
                repository.UpdateAndSave(this.Model);
            }

            this.Model.RaisePropertyChanged(() => this.Model.ChannelName);
        }

        /// <summary>
        /// Each datapoint view model gets the channel name as a string at creation, so a later
        /// rename is not passed on to them.
        /// </summary>
        private List<DatapointViewViewModel> MakeViewModels()
        {
            var datapointsViewModels = this.datapointService.GetDatapointViews(this.channelModel);

            return
                datapointsViewModels.Select(
                    datapoint => new DatapointViewViewModel(datapoint, this.lifetimeScope, this.datapointService, this.channelModel.ChannelName, this.dataPointLists))
                    .ToList();
        }
    }
}
