/*
 * Stamps data point URNs for commissioning and writes the channels back to the repository. For
 * every physical device the provider returns, it goes through the repository to each sub-device
 * and then each channel. On each channel it sets the URN of every output, input and scene data
 * point from the addressing scheme, then writes the channel back. The device argument is not read,
 * so one call refreshes all devices.
 */
using System;
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Commissioning;

public class FunctionalChannelCommissioningPlugIn : ICommissioningPlugIn
{
    private readonly IEntityAddressingScheme entityAddressingScheme;
    private readonly IDevicesCollectionProvider allDevicesCollectionProvider;

    public FunctionalChannelCommissioningPlugIn(IEntityAddressingScheme entityAddressingScheme, IDevicesCollectionProvider allDevicesCollectionProvider)
    {
        this.entityAddressingScheme = entityAddressingScheme;
        this.allDevicesCollectionProvider = allDevicesCollectionProvider;
    }

    public GenerationResult GenerateData(IPhysicalDeviceModel device, Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IRepository repository)
    {
        foreach (var pDevice in allDevicesCollectionProvider.GetAllPhysicalDevices())
        {
            foreach (var subDevice in repository.GetChildCollection<ISubDeviceModel>(pDevice, QualifiedName.SubDevices))
            {
                foreach (var channel in repository.GetChildCollection<IChannelModel>(subDevice, QualifiedName.Channels))
                {
                    foreach (var datapoint in channel.OutputDataPoints)
                    {
                        // The URN is built from the cached model that the repository returns for
                        // the data point's entity id. The same lookup is used for input points and
                        // scene data points.
                        datapoint.Urn = entityAddressingScheme.GetUrn(repository.GetCachedModelById<IGdsObject>(datapoint.EntityId));
                    }

                    foreach (var datapoint in channel.InputDataPoints)
                    {
                        datapoint.Urn = entityAddressingScheme.GetUrn(repository.GetCachedModelById<IGdsObject>(datapoint.EntityId));
                    }

                    // The type checks are exclusive: a channel matching both interfaces is handled
                    // only as a scene set. Other channel kinds get only their input and output
                    // points stamped.
                    if (channel is ISceneSetModel sceneSetModel)
                    {
                        foreach (var sdp in sceneSetModel.SceneDataPoints)
                        {
                            sdp.Urn = entityAddressingScheme.GetUrn(repository.GetCachedModelById<IGdsObject>(sdp.EntityId));
                        }
                    }
                    else if (channel is ISwitchTimeSetModel switchTimeSetModel)
                    {
                        foreach (var sdp in switchTimeSetModel.SceneDataPoints)
                        {
                            sdp.Urn = entityAddressingScheme.GetUrn(repository.GetCachedModelById<IGdsObject>(sdp.EntityId));
                        }
                    }

                    // Update runs only after every URN on the channel is set, so the stored
                    // channel carries them. It runs for each channel, even one with no data
                    // points.
                    repository.Update(channel);
                }
            }
        }

        // The result always carries an empty message list.
        return new GenerationResult(new List<Tuple<string, bool>>());
    }

    /// <summary>
    /// Returns true for any device, so this plug-in is offered for all of them.
    /// </summary>
    public bool CanGenerateData(IPhysicalDeviceModel device)
        => true;
}
