/*
 * Plain data holder that exposes a type URN, system type, UI type and component type code through
 * IComponentMappingInformation; the setters are internal, so only code within this assembly can
 * fill them.
 */
namespace Selsatia.Sollemex.Core.Components
{
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Interfaces;
    using Selsatia.Sollemex.Universal.Types;

    /// <summary>
    /// Defines the <see cref="ComponentMappingInformation" />
    /// </summary>
    public class ComponentMappingInformation : IComponentMappingInformation
    {
        #region Properties

        public string TypeUrn { get; internal set; }
        public SystemTypeEnum SystemType { get; internal set; }
        public UiTypeEnum UiType { get; internal set; }
        public string ComponentTypeCode { get; internal set; }

        #endregion Properties
    }
}
