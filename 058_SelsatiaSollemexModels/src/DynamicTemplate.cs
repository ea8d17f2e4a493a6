namespace Selsatia.Sollemex.Models
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Dynamic;
    using System.Runtime.Serialization;
    using System.Xml.Linq;

    using Selsatia.Sollemex.ConfigurationServiceClient;
    using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
    using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Associations;
    using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
    using Selsatia.Sollemex.ConfigurationServiceClient.Parser;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Model;
    using Selsatia.Sollemex.Universal.Types;

    /// <summary>
    /// The dynamic model.
    /// </summary>
    [Serializable]
    public class DynamicTemplate : DynamicObject, IDynamicTemplate, ISerializable
    {
        #region Fields

        /// <summary>
        /// The xml interpreter to be used.
        /// </summary>
        private readonly XmlInterpreter xmlInterpreter;

        /// <summary>
        /// The complex type getter. Extend as needed
        /// </summary>
        private IDictionary<ComplexTypeEnum, DynamicModel> complexTypes;

        /// <summary>
        /// Items's category
        /// </summary>
        private EntityType category;
        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DynamicTemplate"/> class.
        /// </summary>
        /// <param name="xmlFile">
        /// The xml file.
        /// </param>
        public DynamicTemplate(XElement xmlFile)
        {
            // The XML is copied, so edits made through this object never reach the caller's
            // element.
            this.xmlInterpreter = new XmlInterpreter(new XElement(xmlFile));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DynamicTemplate"/> class.
        /// </summary>
        /// <param name="xmlFile">
        /// The xml file.
        /// </param>
        /// <param name="entityId">
        /// The entity Id.
        /// </param>
        /// <param name="category">
        /// The Category of the item
        /// </param>
        public DynamicTemplate(XElement xmlFile, IIdObject entityId, EntityType category)
        {
            this.category = category;
            // The XML is copied here as well; Id and category are only set through this
            // constructor.
            this.xmlInterpreter = new XmlInterpreter(new XElement(xmlFile));
            this.Id = entityId;
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="DynamicTemplate"/> class.
        /// </summary>
        protected DynamicTemplate(SerializationInfo info, StreamingContext context)
        {
            // Only the XML is restored, so Id and Category are left at their defaults after
            // deserialization.
            XElement serializedXml = XElement.Parse(info.GetString("XmlInterpreter"));
            this.xmlInterpreter = new XmlInterpreter(serializedXml);
        }

        /// <inheritdoc />
        public XElement Xml { get { return this.xmlInterpreter.XmlFile; } }

        /// <inheritdoc />
        public EntityType Category { get { return this.category; } set { this.category = value; } }

        /// <inheritdoc />
        public IXmlInterpreter XmlInterpreter { get { return this.xmlInterpreter; } }

        /// <inheritdoc />
        public IIdObject Id { get; private set; }

        /// <summary>
        /// Gets the complex types.
        /// </summary>
        private IDictionary<ComplexTypeEnum, DynamicModel> ComplexTypes
        {
            get
            {
                if (this.complexTypes == null)
                {
                    this.complexTypes = new Dictionary<ComplexTypeEnum, DynamicModel>();
                }

                return this.complexTypes;
            }
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Interpretation of getting methods.
        /// </summary>
        /// <param name="binder">
        /// The binder.
        /// </param>
        /// <param name="result">
        /// The result.
        /// </param>
        /// <returns>
        /// The result of the try.
        /// </returns>
        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            // Member names resolve to XML nodes, and a name with no node makes the dynamic binding
            // fail.
            XElement node = this.XmlInterpreter.GetAggregatedNode(binder.Name);

            if (node != null)
            {
                TypeConverter converter = TypeDescriptor.GetConverter(typeof(EntityType));

                if (converter != null)
                {
                    // The member name is converted with the EntityType converter and the result is
                    // cast to ComplexTypeEnum, so the name has to be valid for both.
                    object converterItem = converter.ConvertFrom(binder.Name);
                    if (converterItem != null)
                    {
                        var complexType = (ComplexTypeEnum)converterItem;
                        string name = Enum.GetName(typeof(ComplexTypeEnum), complexType);

                        // Check if node belongs to a complex type object (e.g. ConcreteElements)
                        if (!string.IsNullOrEmpty(name))
                        {
                            // The wrapper model for each complex type is built once and cached, so
                            // later reads return the same instance.
                            if (!this.ComplexTypes.ContainsKey(complexType))
                            {
                                // The model is built with an empty URI, a no-op callback and no
                                // links, so it is only a view over this node.
                                DynamicModel dynamicModel = new DynamicModel(node.AsSyndicationItem(), node, new Uri(string.Empty, UriKind.RelativeOrAbsolute), null, null, ignroed => { }, null, new Dictionary<QualifiedName, IUnidirectionalAtomAssociationLink>(), null, null, null);
                                this.ComplexTypes.Add(complexType, dynamicModel);
                                result = dynamicModel;
                            }
                            else
                            {
                                result = this.ComplexTypes[complexType];
                            }

                            return true;
                        }
                    }
                }

                // Any other node is returned as its text value.
                result = node.Value;
                return true;
            }

            result = null;
            return false;
        }

        /// <summary>
        /// Interpretation of setting methods.
        /// </summary>
        /// <param name="binder">
        /// The binder object.
        /// </param>
        /// <param name="value">
        /// The new Value.
        /// </param>
        /// <returns>
        /// The result of the try.
        /// </returns>
        public override bool TrySetMember(SetMemberBinder binder, object value)
        {
            XElement node = this.XmlInterpreter.GetAggregatedNode(binder.Name);

            // Assigning a DynamicModel is accepted but ignored, because complex types are edited
            // through the cached model itself.
            if (value is DynamicModel)
            {
                 return true;
            }

            if (node != null)
            {
                // The value is stored as its ToString text, so a null value throws here.
                node.Value = value.ToString();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets the object data.
        /// </summary>
        /// <param name="info">
        /// The info.
        /// </param>
        /// <param name="context">
        /// The context.
        /// </param>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Only the XML text is written; the deserialization constructor reads it back under
            // the same key.
            info.AddValue("XmlInterpreter", this.Xml.ToString());
        }
        #endregion
    }
}
