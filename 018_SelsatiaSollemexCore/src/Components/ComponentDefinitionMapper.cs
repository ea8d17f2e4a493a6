/*
 * Looks up the system type and UI type registered for a component type URN. URNs without a mapping
 * fall back to Undefined.
 */
namespace Selsatia.Sollemex.Core.Components
{
    using System.Collections.Generic;

    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Universal.Types;

    public class ComponentDefinitionMapper
    {
        /// <summary>
        /// Keyed by TypeUrn. Each URN can be registered only once, because Dictionary.Add throws on
        /// a duplicate key.
        /// </summary>
        private readonly IDictionary<string, ComponentMappingInformation> dictionary = new Dictionary<string, ComponentMappingInformation>();

        /// <summary>
        /// The key is checked before indexing, so an unknown URN yields Undefined rather than a
        /// KeyNotFoundException.
        /// </summary>
        public SystemTypeEnum GetSystemType(string typeUrn)
        {
            if (this.HasComponent(typeUrn))
            {
                var mapping = this.GetMappingFor(typeUrn);
                if (mapping == null)
                {
                    return SystemTypeEnum.Undefined;
                }

                return mapping.SystemType;
            }

            return SystemTypeEnum.Undefined;
        }

        /// <summary>
        /// Uses the same lookup as GetSystemType but returns the UI type.
        /// </summary>
        public UiTypeEnum GetUiType(string typeUrn)
        {
            if (this.HasComponent(typeUrn))
            {
                var mapping = this.GetMappingFor(typeUrn);
                if (mapping == null)
                {
                    return UiTypeEnum.Undefined;
                }

                return mapping.UiType;
            }

            return UiTypeEnum.Undefined;
        }

        internal void AddMapping(ComponentMappingInformation mapping)
        {
            this.dictionary.Add(mapping.TypeUrn, mapping);
        }

        private ComponentMappingInformation GetMappingFor(string typeUrn)
        {
            return this.dictionary[typeUrn];
        }

        private bool HasComponent(string typeUrn)
        {
            return this.dictionary.ContainsKey(typeUrn);
        }
    }
}
