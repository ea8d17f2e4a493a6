/*
 * Declares the operations for linking datapoint views to project datapoint models and for querying
 * those links, plus an enum of three channel menu groups.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.CoreObjects;
using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
using Selsatia.Sollemex.ConfigurationServiceClient.Model;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Model;
using Sollemex.VisuModule.Editor.Models;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;
using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;

namespace Sollemex.VisuModule.Editor.Operations
{
    /// <summary>
    /// No explicit values are given, so Light is 0, BlindAndShutters 1 and RoomTemperature 2;
    /// reordering the members changes those numbers.
    /// </summary>
    public enum ChannelMenuGroups
    {
        Light,
        BlindAndShutters,
        RoomTemperature
    }

    public interface IDatapointService
    {
        void Associate(DatapointView datapointView, IDataPointModel dataPointModel, string channelViewName);
        IDataPointModel GetAssociatedDatapoint(DatapointView datapointView);
        bool AllMandatoryDatapointViewsAreAssociated(IServiceObject project);
        IEnumerable<DatapointView> GetDatapointViews(ChannelView channelView);
        void DeleteAssociation(DatapointView datapointView, string channelViewName);
        /// <summary>
        /// This overload takes the caller's repository instead of a channel view name.
        /// </summary>
        void DeleteAssociation(IRepository repository, DatapointView datapointView);
        string GetUrnOfDatapoint(IDataPointModel datapoint);
        IServiceObject GetModelById(IIdObject objectId);
        /// <summary>
        /// Returns a concrete List of DatapointService.DatapointViewLocation, which ties the
        /// interface to that nested type of the implementing class.
        /// </summary>
        List<DatapointService.DatapointViewLocation> GetAllMandatoryDatapointsThatAreNotAssociated(IProjectModel project);
        IEnumerable<DatapointView> GetAllDatapointViewsAssociatedWith(IDataPointModel dataPoint);
    }

}
