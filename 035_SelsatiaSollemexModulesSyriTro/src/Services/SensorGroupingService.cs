/*
 * Finds the grouping channel of a sensor channel. It walks from the channel's SlotId to its slot
 * host, then to the slot and slot channel with that id. From the slot channel's CreateFunction it
 * reads OverChannelId, and from the host's child channels it takes the one whose SlotId equals it.
 * Each step goes through GetObject, which logs a debug message and returns null on a miss, ending
 * the chain. DeactivateGroupingChannels applies the same link in reverse: a channel counts as
 * grouping when some slot channel in its host names its SlotId as OverChannelId.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Services;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Types;
using log4net;
using System;
using System.Linq;

namespace Selsatia.Sollemex.Modules.SyriTro.Services
{
	public class SensorGroupingService
		: ISensorGroupingService
	{
		private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(SensorGroupingService));

		private readonly IRepositoryFactory repositoryFactory;

		public SensorGroupingService(IRepositoryFactory repositoryFactory)
		{
			this.repositoryFactory = repositoryFactory;
		}

		/// <summary>
		/// On false, groupingChannel is null. slotChannel can still be set, because it is assigned
		/// once the sensor's slot channel is found, before the over channel id and the host's
		/// channels are checked.
		/// </summary>
		public bool TryGetGroupingChannel(IChannelModel sensorChannel, out IChannelModel? groupingChannel, out ISlotChannelModel? slotChannel, IRepository? repository = null)
		{
			slotChannel = null;

			// The factory receives the optional caller repository. The repository it returns is
			// disposed when this method exits, on both the true and the false paths.
			using (var repo = repositoryFactory.CreateRepository(repository))
			{
				var sensorSlotId = GetSlotId(sensorChannel);
				if (sensorSlotId is object)
				{
					var sensorSlotHost = GetSlotHost(repo, sensorChannel);
					if (sensorSlotHost is object)
					{
						var sensorSlot = GetSlot(sensorSlotHost, sensorSlotId);
						if (sensorSlot is object)
						{
							var sensorSlotChannel = GetSlotChannel(sensorSlot, sensorSlotId);
							if (sensorSlotChannel is object)
							{
								slotChannel = sensorSlotChannel;
								var groupChannelId = GetGroupChannelId(sensorSlotChannel);
								if (groupChannelId is object)
								{
									var channels = GetChannels(repo, sensorSlotHost);
									if (channels is object)
									{
										var groupChannel = GetChannel(groupChannelId, channels);
										if (groupChannel is object)
										{
											groupingChannel = groupChannel;
											return true;
										}
									}
								}
							}
						}
					}
				}

				groupingChannel = null;
				return false;
			}
		}

		public void DeactivateGroupingChannels(IChannelviewModel? channelview, IRepository repository)
		{
			var channels = repository.GetAssociatedEntities<IChannelModel>(channelview!, (QualifiedName)3)?.ToArray();
			if (channels is object)
			{
				// Channels without a slot host are skipped silently.
				foreach (var channel in channels)
				{
					var slotHost = GetSlotHost(repository, channel);
					if (slotHost is object)
					{
						// Equals is called on channel.SlotId only when it is set, so a channel with a
						// null SlotId is not treated as grouping.
						if (channel.SlotId is object && slotHost.SlotDefinitions.FindSlots(slot => slot.SlotChannels.Any(ch => channel.SlotId.Equals(ch.CreateFunction?.OverChannelId))).Any())
						{
							// Both flags are cleared before a single Update call persists the
							// channel.
							channel.Enabled = channel.Visible = false;
							repository.Update(channel);
						}
					}
				}
			}
		}

		private string? GetSlotId(IChannelModel sensorChannel)
			=> GetObject(() => sensorChannel.SlotId, () => $"Unable to find slot id in '{sensorChannel.LogicalName}'.");

		private ISlotHostModel? GetSlotHost(IRepository repository, IChannelModel sensorChannel)
			=> GetObject(() => repository.GetParent<ISlotHostModel>(sensorChannel), () => $"Unable to find slot hosting entity for '{sensorChannel.LogicalName}'.");

		private ISlotModelBase? GetSlot(ISlotHostModel slotHostModel, string sensorSlotId)
			=> GetObject(() => slotHostModel.SlotDefinitions?
											.FindSlots(slot => slot.SlotChannels.Any(ch => ch.Id.Equals(sensorSlotId)))?
											.FirstOrDefault(), () => $"Unable to find a slot witch contains a channel with the id '{sensorSlotId}'.");

		private ISlotChannelModel? GetSlotChannel(ISlotModelBase slotModel, string sensorSlotId)
			=> GetObject(() => slotModel.SlotChannels.FirstOrDefault(ch => sensorSlotId.Equals(ch.Id)), () => $"Unable to find slot with '{sensorSlotId}' in '{slotModel.Name}'.");

		private string? GetGroupChannelId(ISlotChannelModel slotChannelModel)
			=> GetObject(() => slotChannelModel.CreateFunction?.OverChannelId, () => $"Unable to find over channel id for slot channel '{slotChannelModel.Id}'.");

		private IChannelModel[]? GetChannels(IRepository repository, IServiceObject channelHost)
			=> GetObject(() => repository.GetChildCollection<IChannelModel>(channelHost, (QualifiedName)3)?.ToArray(), () => $"Unable to find channels for '{channelHost.Id!.Uri}'.");

		/// <summary>
		/// params lets the array from GetChannels be passed as is. The first channel whose SlotId
		/// equals the over channel id is chosen.
		/// </summary>
		private IChannelModel? GetChannel(string groupChannelId, params IChannelModel[] channelModels)
			=> GetObject(() => channelModels.FirstOrDefault(ch => groupChannelId.Equals(ch.SlotId)), () => $"Unable to find any channel with slot id'{groupChannelId}'.");

		/// <summary>
		/// The log message is built only on a miss, so the string formatting runs only when
		/// something is logged. Example: a channel with no SlotId makes GetSlotId log "Unable to
		/// find slot id in ..." and return null.
		/// </summary>
		private TResult? GetObject<TResult>(Func<TResult?> getResult, Func<string> createLog)
			where TResult : class
		{
			var result = getResult();
			if (result is object)
			{
				return result;
			}

			Log.Debug(createLog());
			return default;
		}
	}
}
