/*
 * Transforms serialized service objects in two ways. It builds a group from dragged items, and in
 * copy-paste items it replaces sub-components with their parent component; both methods return a
 * new sequence.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Contracts.Buildings
{
	public interface IGroupMembershipItemFactory
	{
		IEnumerable<ISerializedServiceObject> CreateGroup(IEnumerable<ISerializedServiceObject> dragItems);
		IEnumerable<ISerializedServiceObject> ReplaceSubComponentsByParentComponent(IEnumerable<ISerializedServiceObject> copyPasteItems);
	}
}
