/*
 * Builds a ComponentDefinitionMapper from a component-mapping XML document, by default the one
 * embedded in the resources. Every Component element adds one mapping from its TypeUrn, SystemType
 * and UiType child values. The two type values are converted from invariant strings by their type
 * converters. The last mapper built is cached, and GetMapper builds the default one only on first
 * use.
 */
namespace Selsatia.Sollemex.Core.Components
{
    using System.ComponentModel;
    using System.Xml.Linq;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Resources;
    using Selsatia.Sollemex.Universal.Infrastructure;

    public class ComponentDefinitionMapperFactory : IComponentDefinitionMapperFactory
    {
        private ComponentDefinitionMapper componentDefinitionMapper;

        /// <summary>
        /// Always re-parses the resource and replaces the cached mapper, unlike GetMapper.
        /// </summary>
        public ComponentDefinitionMapper Create()
        {
            this.componentDefinitionMapper = this.Create(XDocument.Parse(Resources.ComponentMapping).Root);
            return this.componentDefinitionMapper;
        }

        public ComponentDefinitionMapper Create(XElement xmlfile)
        {
            this.componentDefinitionMapper = new ComponentDefinitionMapper();
            // Descendants finds Component elements at any depth. A repeated TypeUrn makes
            // AddMapping throw.
            foreach (var deviceNode in xmlfile.Descendants("Component"))
            {
                var component = new ComponentMappingInformation
                                    {
                                        TypeUrn = this.GetElement(deviceNode, "TypeUrn"),
                                        SystemType = this.GetCustomTypeElement<SystemTypeEnum>(deviceNode, "SystemType"),
                                        UiType = this.GetCustomTypeElement<Universal.Types.UiTypeEnum>(deviceNode, "UiType")
                                    };

                this.componentDefinitionMapper.AddMapping(component);
            }

            return this.componentDefinitionMapper;
        }

        public ComponentDefinitionMapper GetMapper()
        {
            if (this.componentDefinitionMapper == null)
            {
                this.componentDefinitionMapper = this.Create();
            }

            return this.componentDefinitionMapper;
        }

        private string GetElement(XElement mapXml, string nodeName)
        {
            // The explicit string conversion returns null when the child element is absent.
            return (string)mapXml.Element(nodeName);
        }

        private T GetCustomTypeElement<T>(XElement mapXml, string nodeName)
        {
            var converter = TypeDescriptor.GetConverter(typeof(T));

            return (T)converter.ConvertFromInvariantString(this.GetElement(mapXml, nodeName));
        }
    }
}
