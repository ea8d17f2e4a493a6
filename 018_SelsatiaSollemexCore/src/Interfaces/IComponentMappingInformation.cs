using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Interfaces
{
    /// <summary>
    /// Contract for information about component types.
    /// </summary>
    public interface IComponentMappingInformation
    {
        /// <summary>
        /// Typeurn of component type.
        /// </summary>
        /// <remarks>
        /// This type urn denotes the component type at class definition level.
        /// </remarks>
        string TypeUrn { get; }

        /// <summary>
        /// The system type of the corresponding node type.
        /// </summary>
        /// <remarks>
        /// This enumerates the naming scheme of the logical name attribute
        /// which can be formed using <see cref="NamingSchemeProviderExtension"/>.
        /// </remarks>
        SystemTypeEnum SystemType { get; }

        /// <summary>
        /// The <see cref="UiTypeEnum"/> related to the component type
        /// identified by <see cref="TypeUrn"/>.
        /// </summary>
        UiTypeEnum UiType { get; }

        /// <summary>
        /// The component type code to be associated with each component that carries <see cref="TypeUrn"/>.
        /// </summary>
        string ComponentTypeCode { get; }
    }
}
