/*
 * Event type and payload for group highlighting. The payload wraps the group's members keyed by
 * id. The parameterless form uses an empty dictionary, so Contains is false for every id and every
 * receiver clears its highlight.
 */
namespace Selsatia.Sollemex.Core.Buildings.StructureItemGrouping
{
	using System.Collections.Generic;
	using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
	using Prism.Events;

	internal class RequestHighGroupMembers : PubSubEvent<HighlightGroupMembersEventArgs>
	{
	}

	internal class HighlightGroupMembersEventArgs
	{
		private readonly IDictionary<IIdObject, IEntityModel> entityModels;

		public HighlightGroupMembersEventArgs(IDictionary<IIdObject, IEntityModel> allGroupMembers) => this.entityModels = allGroupMembers;

		public HighlightGroupMembersEventArgs()
			: this(new Dictionary<IIdObject, IEntityModel>())
		{
		}

		public bool Contains(IIdObject idObject) => this.entityModels.ContainsKey(idObject);
	}
}
