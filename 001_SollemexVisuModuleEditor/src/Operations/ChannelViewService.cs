/*
 * Creates and deletes channel views in the current project, using repositories made by the
 * factory. Creating adds a channel view whose name is made unique among the project's existing
 * channel views and links it to a building. It then creates one datapoint view per template
 * datapoint under the channel view's id, saves with a change-log key, and reads the stored view
 * back. Deleting removes each datapoint view's association before deleting the channel view. The
 * overload without a repository saves on its own; the overload that takes a repository leaves
 * saving to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Universal.Model;
using Selsatia.Sollemex.Universal.Types;
using Sollemex.VisuModule.Editor.Models;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Sollemex.VisuModule.Editor.Operations
{
    public class ChannelViewService : IChannelViewService
    {
        private readonly IRepositoryFactory repositoryFactory;
        private readonly IDatapointService datapointService;
        private readonly ICurrentProjectProvider projectProvider;

        public ChannelViewService(ICurrentProjectProvider projectProvider, IRepositoryFactory repositoryFactory, IDatapointService datapointService)
        {
            this.projectProvider = projectProvider;
            this.repositoryFactory = repositoryFactory;
            this.datapointService = datapointService;
        }

        protected string ChangeLogKey
        {
            get { return "ChangeLogChannelCreateAssociate"; }
        }

        /// <summary>
        /// Deletion and save run in one repository, and the change-log entry names the removed
        /// channel.
        /// </summary>
        public void DeleteChannel(IChannelView channelView)
        {
            using (var repository = repositoryFactory.CreateRepository())
            {
                DeleteChannel(repository, channelView);
                repository.SaveChanges("ChangeLogChannelRemoved", new LocalizationElement(channelView.ChannelName));
            }
        }

        /// <summary>
        /// Does not save, so a caller passing its own repository must call SaveChanges afterwards.
        /// The argument must be a ChannelView because of the casts. The datapoint views are copied
        /// to a list before their associations are deleted.
        /// </summary>
        public void DeleteChannel(IRepository repository, IChannelView channelView)
        {
            var datapointViews = datapointService.GetDatapointViews((ChannelView)channelView).ToList();
            datapointViews.ForEach(item => datapointService.DeleteAssociation(repository, item));

            repository.Delete((ChannelView)channelView);
        }

        public IChannelView CreateChannel(IChannelViewTemplateModel channelViewModel, ILocationModel building)
        {
            ChannelView channelView;
            IChannelView createdChannelView;
            using (var repository = repositoryFactory.CreateRepository())
            {
                // The channel view has to exist first, because the datapoint ids below are built
                // from its Id URI.
                channelView = AddChannels(channelViewModel, repository);
                repository.CreateAssociation(building, channelView, QualifiedName.ChannelViews);
                CreateDatapoints(channelViewModel, channelView.Id.UriString, repository);
                repository.SaveChanges(ChangeLogKey, new LocalizationElement(channelView.ChannelName), new LocalizationElement(building.EntityName));
                // The view is read back after saving, so the caller gets the stored object rather
                // than the locally built one.
                createdChannelView = repository.GetById<IChannelView>(channelView.Id);
            }
            return createdChannelView;
        }

        /// <summary>
        /// The model must be a ChannelViewTemplateModel. Each template datapoint becomes a new
        /// DatapointView with a fresh id under the channel view's URI, and its name, URNs, index
        /// and mandatory flag are copied.
        /// </summary>
        private static void CreateDatapoints(IChannelViewTemplateModel channelViewModel, string channelViewUri, IRepository repository)
        {
            var model = (ChannelViewTemplateModel)channelViewModel;
            foreach (var dp in model.Datapoints)
            {
                var datapointId = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IdObject.CreateNewId(channelViewUri, QualifiedName.DatapointViews);
                var datapoint = new DatapointView(datapointId)
                {
                    DataPointName = dp.DatapointName,
                    DataPointTypeUrn = dp.DatapointUrn,
                    Index = dp.Index,
                    Mandatory = dp.Mandatory,
                    ValueTypeUrn = dp.ValueTypeUrn,
                };

                repository.Create(datapoint);
            }
        }

        private ChannelView AddChannels(IChannelViewTemplateModel channelViewInfo, IRepository repository)
        {
            // The new id sits under the current project's URI in the channel views collection.
            var newId = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IdObject.CreateNewId(projectProvider.GetCurrentProjectId().UriString, QualifiedName.ChannelViews);
            var existingChannelViews = GetChannelViews(repository).ToList();
            
            var uniqueName = FindUniqueName(existingChannelViews, channelViewInfo.Name);
            var channelView = new ChannelView(newId) {ChannelName = uniqueName, Urn = channelViewInfo.Urn};
            repository.Create(channelView);

            return channelView;
        }

        /// <summary>
        /// Spaces are stripped, then numbered suffixes are tried until a name is free. For example,
        /// "Main Hall" becomes "MainHall"; if that is taken, "MainHall-1", then "MainHall-2", and
        /// so on. Equals compares case-sensitively, so "mainhall" does not clash with "MainHall".
        /// </summary>
        private string FindUniqueName(IList<ChannelView> existingChannelViews, string currentChannelName)
        {
            currentChannelName = currentChannelName.Replace(" ", string.Empty);

            var uniqueName = BuildName(currentChannelName, 0);
            if (!existingChannelViews.Any())
            {
                return uniqueName;
            }

            if (existingChannelViews.Any())
            {
                var channelNames = existingChannelViews.Select(d => d.ChannelName).ToList();
                // Numbering starts at 1, because count 0 is the bare name already tried.
                var foundCount = 1;
                while (NameAlreadyTaken(channelNames, uniqueName))
                {
                    uniqueName = BuildName(currentChannelName, foundCount);
                    foundCount++;
                }
            }
            return uniqueName;
        }

        /// <summary>
        /// A count of 0 returns the value unchanged, and a positive count appends "-count", so
        /// BuildName("Pump", 2) gives "Pump-2".
        /// </summary>
        private string BuildName(string value, int count)
        {
            var temp = value;
            if (count > 0)
            {
                temp = string.Format("{0}-{1}", value, count);
            }
            return temp;
        }

        private bool NameAlreadyTaken(IEnumerable<string> names, string channelViewName)
        {
            return names.Any(name => name.Equals(channelViewName));
        }

        /// <summary>
        /// Lists the channel views that are children of the currently opened project; these are the
        /// names checked for uniqueness.
        /// </summary>
        private IEnumerable<ChannelView> GetChannelViews(IRepository repository)
        {
            var channelViews = repository
                .GetChildCollection<ChannelView>(projectProvider.GetCurrentOpenedProject(), QualifiedName.ChannelViews)
                .ToList();

            return channelViews;
        }
    }
}
