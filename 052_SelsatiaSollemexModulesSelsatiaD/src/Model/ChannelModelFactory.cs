/*
 * Builds a channel model from a channel definition under a parent URI. Six alarm channel type URNs
 * are created by the factory registered for that URN in a keyed index, and all other types by one
 * generic factory. Both paths get a new id under the parent and the same channel information,
 * built from the definition's name, type URN and sort index.
 */
using System;

using Autofac.Features.Indexed;

using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
using Selsatia.Sollemex.Core.Channels;
using Selsatia.Sollemex.Core.Channels.Interfaces;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Model
{
	#region class ChannelModelFactory

	public class ChannelModelFactory : IChannelModelFactory
	{
		#region fields

		private readonly IIndex< string, Func< IIdObject, IChannelInformation, IChannelModel > > createIndexedChannelModel;
		private readonly Func< IIdObject, IChannelInformation, IChannelModel > createGenericChannelModel;

		#endregion

		#region constructor

		public ChannelModelFactory( IIndex< string, Func< IIdObject, IChannelInformation, IChannelModel > > createIndexedChannelModel, Func< IIdObject, IChannelInformation, IChannelModel > createGenericChannelModel )
		{
			this.createIndexedChannelModel = createIndexedChannelModel;
			this.createGenericChannelModel = createGenericChannelModel;
		}

		#endregion

		#region methods

		public IChannelModel Create( IDefinitionServiceHelper channel, Uri parentUri )
		{
			// A null definition yields null rather than a model. A non-null definition must have a
			// non-null TypeUrn, since the checks below call Equals on it.
			if (channel == null)
			{
				return null;
			}

			if( channel.TypeUrn.Equals( "de.selsatia.schema.channels.Alarm.Input" ) || channel.TypeUrn.Equals( "de.selsatia.schema.channels.Alarm.Output" ) || 
				channel.TypeUrn.Equals( "de.selsatia.schema.channels.Alarm.Wireless.DoorWindowContact" ) || 
				channel.TypeUrn.Equals( "de.selsatia.schema.channels.Alarm.Wireless.MotionDetector" ) ||
				channel.TypeUrn.Equals( "de.selsatia.schema.channels.Alarm.Wireless.MotionDetectorCam" ) ||
				channel.TypeUrn.Equals( "de.selsatia.schema.channels.Alarm.Wireless.GlassBreakDetector" ) )
			{
				// Each of the six URNs tested above must be a key in the index, because the lookup
				// uses the URN itself.
				return this.createIndexedChannelModel[ channel.TypeUrn ]( Repository.CreateNewId( parentUri, QualifiedName.Device ), new ChannelInformation( channel.Name, channel.TypeUrn, channel.Name, true, true, channel.SortIndex ) );
			}

			return this.createGenericChannelModel( Repository.CreateNewId( parentUri, QualifiedName.Device ), new ChannelInformation( channel.Name, channel.TypeUrn, channel.Name, true, true, channel.SortIndex ) );
		}

		#endregion
	}

	#endregion
}
