/*
 * Moves an association entry from its original channel to a free channel by rewriting identifiers.
 * PatchExistingAssociationToNewTarget takes the Uid of the association end whose Cat converts to
 * EntityType.Channel. In every device entry with the same Uid, it replaces that Uid text with the
 * free channel's entity id in the SelfUrl, the file name and each end's Href and Uid.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.Core.Interfaces.Import;
using Selsatia.Sollemex.Core.Interfaces.Import.GdsProjectDataCompleter.Function;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter.Function
{
	internal class MoveChannelAssociationService : IMoveChannelAssociationService
	{
		private static readonly System.ComponentModel.TypeConverter EntityTypeConverter = TypeDescriptor.GetConverter(typeof(EntityType));
		private readonly IEnumerable<IAssocEntry> deviceEntries;

		public MoveChannelAssociationService(IEnumerable<IEntry> deviceEntries)
		{
			// OfType is deferred, so the filter runs again against the source each time
			// deviceEntries is enumerated.
			this.deviceEntries = deviceEntries.OfType<IAssocEntry>();
		}

		public void PatchExistingAssociationToNewTarget(IAssocEntry assocEntry, IXmlEntry freeChannel)
		{
			string originalIdInTheArea = assocEntry.Ends
				.FirstOrDefault(end => EntityType.Channel.Equals(EntityTypeConverter.ConvertFromString(end.Cat)))
				?.Uid;
			string newReplacementId = freeChannel.GetEntityId();

			// With no channel end, or an empty Uid, nothing is changed.
			if (!string.IsNullOrEmpty(originalIdInTheArea))
			{
				foreach (IAssocEntry item in deviceEntries.Where(entry => entry.Uid == assocEntry.Uid))
				{
					// string.Replace swaps every occurrence; for example, with original "ch-1" and
					// replacement "ch-7", ".../ch-1/x" becomes ".../ch-7/x".
					item.SelfUrl = item.SelfUrl.Replace(originalIdInTheArea, newReplacementId);
					item.SetFileName(item.FileName.Replace(originalIdInTheArea, newReplacementId));
					foreach (IAssocEndEntry end in item.Ends)
					{
						end.Href = end.Href.Replace(originalIdInTheArea, newReplacementId);
						end.Uid = end.Uid.Replace(originalIdInTheArea, newReplacementId);
					}
				}
			}
		}
	}
}
