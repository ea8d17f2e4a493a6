/*
 * Models a typed element as a node in a tree, with child typed elements nested under it. Each node
 * holds an id, a display name and a logical name, an icon id, a UI type, a type and subtype, and
 * referenced ids. Setters are internal to this assembly.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.ProjectCreation;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Project.ProjectCreation.Models
{
    public class TypedElement : ITypedElement
    {
        public int Id { get; internal set; }

	    public string Name { get; internal set; }

	    public string LogicalName { get; internal set; }

	    public int IconId { get; internal set; }

	    public UiTypeEnum UiType { get; internal set; }

	    public TypedElementTypeEnum Type { get; internal set; }

	    public TypedElementSubTypeEnum SubType { get; internal set; }

	    public IEnumerable<ITypedElement> TypedElements { get; internal set; }

		public IEnumerable<int> RefIds { get; internal set; }
    }
}
