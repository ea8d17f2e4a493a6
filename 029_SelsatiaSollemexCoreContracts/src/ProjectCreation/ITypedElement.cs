namespace Selsatia.Sollemex.Core.Contracts.ProjectCreation
{
    using Selsatia.Sollemex.Universal.Types;
    using System.Collections.Generic;

    /// <summary>
    /// Holds all information to describe a project typed object.
    /// </summary>
    public interface ITypedElement : IEntityItemBase, IReferencesHost
    {
        /// <summary>
        /// Gets name of the typed object, that could be displayed to the user
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets logical name of the typed object
        /// </summary>
        string LogicalName { get; }

        /// <summary>
        /// Gets id of the Image, that should be displayed to the user to describe this component.
        /// </summary>
        int IconId { get; }

        /// <summary>
        /// Gets type that should be displayed to the user 
        /// </summary>
        UiTypeEnum UiType { get; }

        /// <summary>
        /// Gets type
        /// </summary>
        TypedElementTypeEnum Type { get; }

        /// <summary>
        /// Gets subt type
        /// </summary>
        TypedElementSubTypeEnum SubType { get;  }
        
        /// <summary>
        /// Gets all created component of the typed element (needed for union elements)
        /// </summary>
        IEnumerable<ITypedElement> TypedElements { get; }
    }
}
