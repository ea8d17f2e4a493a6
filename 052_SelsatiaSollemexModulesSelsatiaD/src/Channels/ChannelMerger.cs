/*
 * Copies user-set state from channels read off a device onto the matching channels already in the
 * project, but only for channel types on a fixed white list. Execute loads every channel and
 * device data point from the user-data repository, then, for each white-listed channel, looks up
 * the project copy by id. If a copy is found, it overwrites the channel's name, visibility and
 * enabled flag, then the visibility and enabled flags of its data-point children. Each changed
 * model is written back through the repository.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.Projects.Merge;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Channels {
  public class ChannelMerger : IHierarchicalProjectUserDataMerger {

    public async Task Execute(IRepository repository, IUserDataRepository userDataRepository, IPhysicalDeviceModel physicalDeviceModel) {

      var channelsFromDevice = await userDataRepository.GetEntities<IChannelModel>().ConfigureAwait(false);
      // Materialized once so that UpdateDeviceDataPoints can search an in-memory list for every
      // project data point of every channel.
      var deviceDataPointsFromDevice = (await userDataRepository.GetEntities<IDeviceDataPointModel>().ConfigureAwait(false)).ToList();

      foreach (var channelFromDevice in channelsFromDevice) {
        // Channels whose TypeUrn is not on the white list stay unchanged in the project.
        if (WhiteList.Contains(channelFromDevice.TypeUrn)) {
          var channelFromProject = repository.GetCachedModelById<IChannelModel>(channelFromDevice.Id.Id);
          // A device channel with no project counterpart is skipped, so no channel is created
          // here.
          if (channelFromProject == null) {
            continue;
          }
          UpdateChannelModel(channelFromProject, channelFromDevice, repository);
          UpdateDeviceDataPoints(channelFromProject, deviceDataPointsFromDevice, repository);
        }
      }
    }

    private void UpdateChannelModel(
      IChannelModel channelFromProject, IChannelModel channelFromDevice, IRepository repository) {

      channelFromProject.EntityName=channelFromDevice.EntityName;
      channelFromProject.Visible = channelFromDevice.Visible;
      channelFromProject.Enabled = channelFromDevice.Enabled;
      repository.Update(channelFromProject);
    }

    private void UpdateDeviceDataPoints(IChannelModel channelFromProject, IList<IDeviceDataPointModel> dataPointsFromDevice,
      IRepository repository) {

      var dataPointsFromProject = repository.GetChildren<IDeviceDataPointModel>(channelFromProject, QualifiedName.DeviceDataPoints);

      foreach (var dataPointFromProject in dataPointsFromProject) {
        // Linear search over all device data points, not just this channel's, matched on the inner
        // Id; with duplicates only the first counts, and project points without a match keep their
        // values.
        var dataPointFromDevice = dataPointsFromDevice.FirstOrDefault(d => d.Id.Id == dataPointFromProject.Id.Id);
        if (dataPointFromDevice != null) {
          dataPointFromProject.Enabled = dataPointFromDevice.Enabled;
          dataPointFromProject.Visible = dataPointFromDevice.Visible;
          repository.Update(dataPointFromProject);
        }
      }
    }
    /// <summary>
    /// List.Contains compares with default string equality, so TypeUrn must match exactly, case
    /// included.
    /// </summary>
    private static readonly IList<string> WhiteList = new List<string> { "de.selsatia.schema.channels.Sonos.Audio" };
  }
}
