/*
 * Brings each device's scene-set channels into line with the scene-set models from the channel
 * repository service, once per device. GenerateDataAsync walks the devices on a background task
 * and calls GenerateDeviceSpecificData for each. A channel with a matching model gets the model's
 * trigger as its only input data point and an XML configuration built by CreateConfiguration and
 * CreateSceneEntry. A channel without a model that still holds data points, configuration or an
 * enabled flag is emptied and disabled. Changes are saved once per device.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
using Selsatia.Sollemex.Modules.Commissioning.Contracts;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Infrastructure;
using Sollemex.GdsChannels.Common;
using Sollemex.GdsChannels.Scenes.Models;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Sollemex.GdsChannels.Scenes
{
    public class SceneSetCommissioningPlugin : ICommissioningPlugIn
    {
        private readonly IRepositoryFactory repositoryFactory;
        private readonly IGdsChannelRepositoryService gdsChannelRepositoryService;
        private readonly IDataPointUrnService dataPointUrnService;

        public SceneSetCommissioningPlugin(IRepositoryFactory repositoryFactory, IGdsChannelRepositoryService gdsChannelRepositoryService, IDataPointUrnService dataPointUrnService)
        {
            this.repositoryFactory = repositoryFactory;
            this.gdsChannelRepositoryService = gdsChannelRepositoryService;
            this.dataPointUrnService = dataPointUrnService;
        }

        /// <summary>
        /// Devices are handled one after another on a single task; if a device appears twice,
        /// Dictionary.Add throws and the returned task faults.
        /// </summary>
        public Task<IDictionary<IDeviceModel, GenerationResult>> GenerateDataAsync(IEnumerable<IDeviceModel> devices)
        {
            return Task<IDictionary<IDeviceModel, GenerationResult>>.Factory.StartNew(() =>
            {
                var map = new Dictionary<IDeviceModel, GenerationResult>();

                devices.Foreach(device =>
                {
                    var generationResult = this.GenerateDeviceSpecificData(device);
                    map.Add(device, generationResult);
                });

                return map;
            });
        }

        /// <summary>
        /// Data point references whose Object is null still produce an empty Id element, so the
        /// number and order of Id entries match the model's list.
        /// </summary>
        private XElement CreateConfiguration(SceneSetModel sceneSetModel)
        {
            XNamespace configurationNamespace = XmlNamespace.Configuration;
            return new XElement(configurationNamespace + "SceneSet",
                new XElement(configurationNamespace + "Name", sceneSetModel.Name),
                new XElement(configurationNamespace + "Enabled", sceneSetModel.Enabled),
                new XElement(configurationNamespace + "DataPoints", sceneSetModel.DataPoints.Select(datapointRef => {
                    return new XElement(configurationNamespace + "Id", (datapointRef.Object != null) ? this.dataPointUrnService.GetUrn(datapointRef.Object) : string.Empty);
                })),
                new XElement(configurationNamespace + "Scenes", sceneSetModel.Scenes.Select(scene => {
                    return new XElement(configurationNamespace + "Scene",
                        new XElement(configurationNamespace + "Number", scene.Number),
                        new XElement(configurationNamespace + "Name", scene.Name),
                        new XElement(configurationNamespace + "SceneEntries", scene.SceneEntries.Select(sceneEntry => {
                            return CreateSceneEntry(configurationNamespace, sceneEntry);
                        }))
                    );
                }))
            );
        }

        /// <summary>
        /// Value is written only when set, so a consumer must treat a missing Value element as no
        /// value; Delay is written in seconds, so a 1.5-minute delay becomes 90.
        /// </summary>
        private XElement CreateSceneEntry(XNamespace c, SceneEntryModel sceneEntry)
        {
            var node = new XElement(c + "SceneEntry");

            node.Add(new XElement(c + "Id", this.dataPointUrnService.GetUrn(sceneEntry.DataPoint)));
            if (sceneEntry.Value != null)
            {
                node.Add(new XElement(c + "Value", sceneEntry.Value));
            }
            node.Add(new XElement(c + "Delay", sceneEntry.Delay.TotalSeconds));
            node.Add(new XElement(c + "IsActive", sceneEntry.IsActive));
            node.Add(new XElement(c + "LearnIn", sceneEntry.LearnIn));

            return node;
        }

        /// <summary>
        /// The repository and the retrieved scene-set models are disposed when this method returns,
        /// so nothing from them may be kept beyond this call.
        /// </summary>
        private GenerationResult GenerateDeviceSpecificData(IDeviceModel device)
        {
            using (var repository = this.repositoryFactory.CreateRepository())
            {
                using (var sceneSetModels = this.gdsChannelRepositoryService.RetrieveSceneSets())
                {
                    // The channels are materialised once so each one is matched and updated
                    // exactly once in the loop below.
                    var sceneSetChannels = this.gdsChannelRepositoryService.GetSceneSetChannels(device).ToList();
                    foreach (var channel in sceneSetChannels)
                    {
                        // Channels are matched by comparing the model's ChannelIdentifier with the
                        // inner Id of the channel's Id; when several models match, only the first
                        // is used.
                        var sceneSet = sceneSetModels.FirstOrDefault(s => s.ChannelIdentifier == channel.Id.Id);
                        if (sceneSet != null)
                        {
                            // Both lists are cleared before rebuilding so stale data points from
                            // earlier commissioning are removed; output data points stay empty for
                            // scene sets.
                            channel.OutputDataPoints.Clear();
                            channel.InputDataPoints.Clear();
                            // Without a trigger object the channel ends up with no input data
                            // point but is still configured and updated.
                            if (sceneSet.TriggerDataPoint.Object != null)
                            {
                                channel.InputDataPoints.Add(new DataPointReferenceWithValue { Urn = this.dataPointUrnService.GetUrn(sceneSet.TriggerDataPoint.Object) });
                            }
                            channel.Configuration = this.CreateConfiguration(sceneSet);
                            channel.Enabled = sceneSet.Enabled;
                            repository.Update(channel);
                        }
                        else if (channel.InputDataPoints.Count > 0 || channel.OutputDataPoints.Count > 0 || (channel.Configuration != null && channel.Configuration.HasElements) || channel.Enabled)
                        {
                            // Only channels that still carry data points, configuration or an
                            // enabled flag reach this reset, so channels that are already empty
                            // are not updated again.
                            channel.InputDataPoints.Clear();
                            channel.OutputDataPoints.Clear();
                            channel.Configuration = null;
                            channel.Enabled = false;
                            repository.Update(channel);
                        }
                    }

                    // SaveChanges runs for every device, even when no channel was updated.
                    repository.SaveChanges("LogicEditorDeviceDataCreated", false, new LocalizationElement(device.LogicalName, false));
                }
            }

            // The result always carries an empty list.
            return new GenerationResult(new List<Tuple<Uri, bool>>());
        }
    }
}
