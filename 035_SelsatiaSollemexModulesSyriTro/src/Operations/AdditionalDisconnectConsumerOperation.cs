using System;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Models;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Services;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.SyriTro.Operations
{
	/// <summary>
	/// Disconnects a consumer from channel connectors.
	/// </summary>
	public class AdditionalDisconnectConsumerOperation : IAdditionalDisconnectConnectionOperation
	{
		private readonly IDualTecConnectionService dualTecConnectionService;

		/// <summary>
		/// Initializes a new instance of the <see cref="AdditionalDisconnectConsumerOperation"/> class.
		/// </summary>
		/// <param name="dualTecConnectionService">
		/// Dual technology connection service.
		/// </param>
		public AdditionalDisconnectConsumerOperation(IDualTecConnectionService dualTecConnectionService)
		{
			this.dualTecConnectionService = dualTecConnectionService;
		}

		/// <summary>
		/// Determines whether the specified consumer has an associated channel connector or not.
		/// </summary>
		/// <param name="sourceModel">
		/// The consumer to disconnect.
		/// </param>
		/// <param name="destinationModel">
		/// The destination device of the connection.
		/// </param>
		/// <param name="repository">
		/// The repository with all changes.
		/// </param>
		/// <param name="optionalValidation">
		/// Optional validation method to use.
		/// </param>
		public bool CanExecute(IServiceObject sourceModel, IServiceObject destinationModel, IRepository repository, Predicate<object> optionalValidation = null)
		{
			// Only channel views are inspected; any other source type reports that there is
			// nothing to disconnect.
			if (sourceModel is IChannelviewModel channelview)
			{
				// The channels are reached through associations of the channel view, not as child
				// items as they are for components.
				var allChannels = repository.GetAssociatedEntities<IChannelModel>(channelview, QualifiedName.Channels)?.ToArray();
				if (allChannels != null)
				{
					foreach (var channel in allChannels)
					{
						var allChannelConnectors = repository.GetAssociatedEntities<IChannelConnector>(channel, QualifiedName.ChannelConnectors);
						if (allChannelConnectors.Any())
						{
							return true;
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Disconnects the specified consumer from the channels that have channel connectors.
		/// </summary>
		/// <param name="sourceModel">
		/// The consumer to disconnect.
		/// </param>
		/// <param name="destinationModel">
		/// The destination slot of the link that is being removed.
		/// </param>
		/// <param name="repository">
		/// The repository with all changes.
		/// </param>
		/// <param name="optionalValidation">
		/// Optional validation method to use.
		/// </param>
		public void Execute(IServiceObject sourceModel, IServiceObject destinationModel, IRepository repository, Predicate<object> optionalValidation = null)
		{
			if (sourceModel is IChannelviewModel channelview)
			{
				var allChannels = repository.GetAssociatedEntities<IChannelModel>(channelview, QualifiedName.Channels)?.ToArray();

				if (allChannels != null)
				{
					foreach (var channel in allChannels)
					{
						// Here the connectors only decide whether a channel is disconnected; the
						// connection service is called once per channel, not once per connector.
						var allChannelConnectors = repository.GetAssociatedEntities<IChannelConnector>(channel, QualifiedName.ChannelConnectors);
						if (allChannelConnectors.Any())
						{
							this.dualTecConnectionService.Disconnect(channelview, channel, repository);
						}
					}
				}
			}
			else
			{
				// Execute is expected to run only after CanExecute returned true, which already
				// limits the source to channel views, so any other source type is treated as a
				// caller error.
				throw new NotImplementedException($"'{nameof(AdditionalDisconnectConsumerOperation)}' does not support source type '{sourceModel.GetType().Name}'.");
			}
		}
	}
}
