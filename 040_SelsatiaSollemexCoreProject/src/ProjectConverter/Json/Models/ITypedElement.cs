using System.Collections.Generic;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Json.Models
{

    /// <summary>
    /// Represents a building belonging to a project.
    /// </summary>
    public interface ITypedElement
    {
	    /// <summary>
	    /// Gets the typed element's id, if not specified null is returned.
	    /// </summary>
		int? Id { get; }

		/// <summary>
		/// Gets the typed element's name, if not specified null is returned.
		/// </summary>
		string Name { get; }

		/// <summary>
		/// Gets the typed element's logical name, if not specified null is returned.
		/// </summary>
		string LogicalName { get; }

        /// <summary>
        /// Gets the icon id of the typed element, if not specified null is returned.
        /// </summary>
        int? IconId { get; }

		/// <summary>
		/// Gets the typed element's type, if not specified null is returned.
		/// </summary>
		TypedElementTypeEnum? Type { get; }
		
		/// <summary>
		/// Gets the typed element's subType, if not specified null is returned.
		/// </summary>
		TypedElementSubTypeEnum? SubType { get; }
		
		/// <summary>
		/// Gets all typed elements which are part of this typedElement.
		/// </summary>
		IEnumerable<ITypedElement> TypedElements { get; }
		
		/// <summary>
		/// Gets all references ids which belong to this device.
		/// </summary>
		IEnumerable<int> RefIds { get; }
	}
}
