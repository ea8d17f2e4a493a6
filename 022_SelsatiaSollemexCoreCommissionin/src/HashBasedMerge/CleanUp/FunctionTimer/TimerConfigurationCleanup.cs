/*
 * Compares a function timer's scene datapoint references against the last commissioning. When the
 * function's channel or datapoints differ from what the repository now holds, it empties the
 * timer's SceneDataPoints and Timers nodes and writes the timer back to the device repository.
 * Last-commissioning data comes from a retriever built over the LastCommissioning entries, while
 * current state comes from the repository's cached models. FunctionTimerCleanupService calls
 * HandleChangedDatapoints only when HandleChangedChannels returned false, meaning none of the
 * function's last-commissioning channels carried any of the timer's datapoints.
 */
namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.CleanUp.FunctionTimer
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Commissioning;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Channel;
    using Selsatia.Sollemex.Core.Contracts.Commissioning;
    using Selsatia.Sollemex.Core.Contracts.DataPoints;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Contracts.Import;
    using Selsatia.Sollemex.Universal.Collections;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Types;

    internal class TimerConfigurationCleanup : ITimerConfigurationCleanup
    {
        private readonly IRepository repository;

        private readonly IDeviceRepository deviceRepository;

        /// <summary>
        /// Reads entries as they were at the last commissioning, unlike the repository, which gives
        /// the current state.
        /// </summary>
        private readonly IEntityRetriever lastCommissioningRetriever;

        public TimerConfigurationCleanup(
            IRuntimeScope scope,
            Func<IEntries, IEntityRetriever> createLastCommissioningRetriever)
        {
            this.repository = scope?.Resolve<IRepository>();
            this.deviceRepository = scope?.Resolve<IDeviceRepository>();
            this.lastCommissioningRetriever = createLastCommissioningRetriever(scope?.Resolve<IEntriesService>()?.LastCommissioning);
        }
        
        /// <summary>
        /// Removes the SceneDataPoint and Timer elements from the functiontimer if channel was changed
        /// </summary>
        public bool HandleChangedChannels(
            IXmlEntry function,
            IXmlEntry functionTimer)
        {
            // Finds the first channel associated with the function at the last commissioning whose
            // output or input datapoints are referenced by the timer.
            IXmlEntry lastCommissioningChannel = this.GetLastCommissioningChannel(function, functionTimer);

            if (lastCommissioningChannel != null)
            {
                if (this.ObvobexAssociatedChannelChanged(function, lastCommissioningChannel))
                {
                    this.Clear(functionTimer);
                }

                // Returns true once a matching channel was found, even when the timer was left
                // unchanged, which tells the caller that the datapoint-level check is not needed.
                return true;
            }

            return false;
        }

        public void HandleChangedDatapoints(
            IXmlEntry function,
            IXmlEntry functionTimer)
        {
            // These are the function's datapoint views as of the last commissioning. The loop
            // stops after the first clear, since the timer is then empty.
            var timerDatapointViews = this.GetDatapointViews(function);
            
            foreach (IXmlEntry datapointView in timerDatapointViews)
            {
                IXmlEntry gdsDatapoint = this.GetGdsDatapoint(datapointView);

                // Only views whose last-commissioning datapoint is actually referenced by the
                // timer are compared by id; other views are skipped here.
                if (gdsDatapoint != null && this.TimerContainsDatapoint(functionTimer, gdsDatapoint))
                {
                    var obvobexId = this.GetObvobexDatapoint(datapointView, gdsDatapoint);

                    // For example, the timer references D1 from the last commissioning, but the
                    // repository now associates the view with D2 (or with none, giving null). The
                    // ids differ, so the timer is cleared.
                    if (gdsDatapoint.GetEntityId() != obvobexId)
                    {
                        this.Clear(functionTimer);
                        return;
                    }
                }

                // A view that had no datapoint at the last commissioning but now has an output,
                // input or extended one also invalidates the timer.
                if (gdsDatapoint == null && this.GetObvobexDatapoint(datapointView) != null)
                {
                    this.Clear(functionTimer);
                    return;
                }
            }
        }

        /// <summary>
        /// Empties both the datapoint references and the timer configuration, then persists the
        /// edited XML content under the timer's key.
        /// </summary>
        private void Clear(IXmlEntry functionTimer)
        {
            functionTimer.GetNode(XmlConstants.SceneDataPoints).Value = string.Empty;
            functionTimer.GetNode(XmlConstants.Timers).Value = string.Empty;
            this.deviceRepository.Update(functionTimer.Key, functionTimer.Content);
        }

        /// <summary>
        /// Looks up the current datapoint associated with the view under the same qualified name
        /// that the last-commissioning datapoint's key carries.
        /// </summary>
        private string GetObvobexDatapoint(IXmlEntry datapointView, IXmlEntry gdsDatapoint)
        {
            var view = this.repository.GetCachedModelById<IDatapointviewModel>(datapointView.GetEntityId());
            IObservableCollection<IDataPointModel> obvobexDatapoints = this.repository.GetAssociatedEntities<IDataPointModel>(
                view, gdsDatapoint.Key.QualifiedNameEnum);

            if (obvobexDatapoints == null)
            {
                return null;
            }

            return obvobexDatapoints.FirstOrDefault()?.Id.Id;
        }

        /// <summary>
        /// Returns the first current datapoint of the view, preferring output, then input, then
        /// extended associations, and skips null collections.
        /// </summary>
        private IDataPointModel GetObvobexDatapoint(IXmlEntry datapointView)
        {
            var view = this.repository.GetCachedModelById<IDatapointviewModel>(datapointView.GetEntityId());
            IObservableCollection<IDataPointModel> outputDatapoints =
                this.repository.GetAssociatedEntities<IDataPointModel>(
                    view, QualifiedName.NamespaceDataPointCtcOutput);
            IObservableCollection<IDataPointModel> inputDatapoints =
                this.repository.GetAssociatedEntities<IDataPointModel>(
                    view, QualifiedName.NamespaceDataPointCtcInput);
            IObservableCollection<IDataPointModel> extendedDatapoints =
                this.repository.GetAssociatedEntities<IDataPointModel>(
                    view, QualifiedName.NamespaceDataPointCtcExtended);
            
            return outputDatapoints?.FirstOrDefault() ??
            inputDatapoints?.FirstOrDefault() ??
            extendedDatapoints?.FirstOrDefault();
        }

        private IXmlEntry GetGdsDatapoint(IXmlEntry datapointView)
        {
            IEnumerable<IXmlEntry> datapoint = this.lastCommissioningRetriever.GetAssociatedEntries(datapointView, EntityType.DataPoint);
            IEnumerable<IXmlEntry> satelliteCompositeDatapoint = this.lastCommissioningRetriever.GetAssociatedEntries(datapointView, EntityType.SatelliteCompositeDatapoint);
            IXmlEntry compositeDatapoint = this.lastCommissioningRetriever.GetAssociatedEntries(datapointView, EntityType.CompositeDatapoint).FirstOrDefault();
            
            // Prefers a composite datapoint, then a satellite composite one, then a plain
            // datapoint; the result is null when the view had none.
            return compositeDatapoint ?? satelliteCompositeDatapoint.FirstOrDefault() ?? datapoint.FirstOrDefault();
        }
        
        private IEnumerable<IXmlEntry> GetDatapointViews(IXmlEntry function)
        {
            return this.lastCommissioningRetriever.GetChildren<IXmlEntry>(function, QualifiedName.DatapointViews);
        }

        /// <summary>
        /// Compares the function's id with the id of the function that the current repository links
        /// to the same channel via ChannelViewsToChannels. Equals on a null id is false, so a
        /// channel with no such function counts as changed.
        /// </summary>
        private bool ObvobexAssociatedChannelChanged(IXmlEntry function, IXmlEntry gdsAssociatedChannel)
        {
            var channel = this.repository.GetCachedModelById<IChannelModel>(gdsAssociatedChannel.GetEntityId());
            IFunctionModel lastCommissioningParentFunction = this.repository.GetAssociatedEntities<IFunctionModel>(channel, QualifiedName.ChannelViewsToChannels).FirstOrDefault();
            return !function.GetEntityId().Equals(lastCommissioningParentFunction?.Id?.Id);
        }

        private IXmlEntry GetLastCommissioningChannel(
            IXmlEntry function,
            IXmlEntry relevantFunctionTimer)
        {
            // Stops at the first channel with any datapoint the timer references, and gives null
            // when none matches.
            return this.GetLastCommissioningChannels(function)
                       .FirstOrDefault(
                           channel => this.GetLastCommissioningDatapoints(channel)
                                          .Any(
                                              dp => this.TimerContainsDatapoint(
                                                  relevantFunctionTimer, dp)));
        }

        private IEnumerable<IXmlEntry> GetLastCommissioningChannels(
            IXmlEntry function)
        {
            // Null entries from the retriever are dropped before the datapoint lookup.
            return this.lastCommissioningRetriever.GetAssociatedEntries(
                function, EntityType.Channel).Where(x => x != null);
        }

        private IEnumerable<IXmlEntry> GetLastCommissioningDatapoints(
            IXmlEntry channel)
        {
            IEnumerable<IXmlEntry> lastCommissioningOutputs =
                this.lastCommissioningRetriever.GetChildren<IXmlEntry>(
                    channel, QualifiedName.NamespaceDataPointCtcOutput);
            IEnumerable<IXmlEntry> lastCommissioningInputs =
                this.lastCommissioningRetriever.GetChildren<IXmlEntry>(
                    channel, QualifiedName.NamespaceDataPointCtcInput);

            // Only output and input children count for the channel match; extended datapoints are
            // not considered.
            return lastCommissioningOutputs.Concat(lastCommissioningInputs);
        }

        private bool TimerContainsDatapoint(IXmlEntry timer, IXmlEntry datapoint)
        {
            // Matches by EntityId attribute; a SceneDataPoint without that attribute never
            // matches, because Equals(null) is false.
            return timer.GetNodes(XmlConstants.SceneDataPoint)
                        .Any(
                            sceneDp => datapoint.GetEntityId()
                                                .Equals(sceneDp.Attribute(XmlConstants.EntityId)?.Value));
        }
    }
}
