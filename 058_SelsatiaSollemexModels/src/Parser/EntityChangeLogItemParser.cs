using System;
using System.Linq;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
using Selsatia.Sollemex.Models.ChangeLog;
using Selsatia.Sollemex.Models.Interfaces.ChangeLog;
using Selsatia.Sollemex.Universal.Model;
using Selsatia.Sollemex.Universal.Types;
using Sollemex.LegacyModule.Contracts.ChangeLog;

namespace Selsatia.Sollemex.Models.Parser {
	/// <summary>
	/// Creates the ChangeLogItemModel for EntityChange entries.
	/// </summary>
	public class EntityChangeLogItemParser : ChangeLogItemParserBase, IChangeLogItemParser {
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="EntityChangeLogItemParser"/> class.
		/// </summary>
		/// <param name="interpreter">The XML interpreter for this entity.</param>
		public EntityChangeLogItemParser(IXmlInterpreter interpreter)
		: base(interpreter) {
		}

		#endregion

		#region IChangeLogItemParser Members

		/// <summary>
		/// Creates an item in the change log from the xml element.
		/// </summary>
		/// <param name="id">The Id of the change log model beign created.</param>
		/// <param name="xml">Should have a change.xml schema format.</param>
		/// <returns>The model of the created change log item.</returns>
		public IChangeLogItemModel Create(IdObject id, XElement xml) {
			// new model
			var result = new EntityChangeLogItemModel(id);

			// parsing entity change log item
			this.Parse(result, xml);

			return result;
		}

		/// <summary>
		/// Determines if the change item parser is able to create change log item polymorphically.
		/// </summary>
		/// <param name="subtype">The subtype to distinguish the change item parser configuration.</param>
		/// <returns>True if possible false if not.</returns>
		public bool CanCreate(string subtype) {
			// Ordinal, case-sensitive match; a null subtype returns false here, unlike the Equals
			// calls in the other parsers.
			return subtype == "Entity";
		}

		#endregion

		#region Parser overrides

		/// <summary>
		/// Internal implementation of the parsing logic.
		/// </summary>
		/// <param name="serviceObject">The model to parse on.</param>
		protected override void InternalParse(ChangeLogItemModel serviceObject) {
			// The base parse must run first, because it loads the XML that XmlInterpreter reads
			// below.
			base.InternalParse(serviceObject);
			// Cast with "as"; any model that is not an EntityChangeLogItemModel makes the next
			// line throw.
			var current = serviceObject as EntityChangeLogItemModel;
			current.ChangedObjectUri = this.XmlInterpreter.GetNodeValue("ChangedObjectUri");
			current.ChangeActionType = this.XmlInterpreter.GetNodeValue("Action");
			current.ContentType = this.XmlInterpreter.GetNodeValue("ContentType");
			current.ChangedEntityType = this.XmlInterpreter.GetNodeValue("ChangedEntityType");
			current.ChangedEntitySubType = this.XmlInterpreter.GetNodeValue("ChangedEntitySubType");
			current.ChangedEntityName = this.XmlInterpreter.GetNodeValue("ChangedEntityName");

			if (this.XmlInterpreter.HasNode("ChangedProperties")) {
				foreach (var propertyItem in this.XmlInterpreter.GetAggregatedNode("ChangedProperties").Elements()) {
					// Property entries with no child elements are dropped, so they never add an
					// empty property.
					if (!propertyItem.HasElements) {
						continue;
					}
                    // Unknown child names are ignored; if a name appears twice, the last one wins.
                    var entityChangeLogItemChangedProperty = new EntityChangeLogItemChangedProperty();
					foreach (var item in propertyItem.Elements()) {
						switch (item.Name.LocalName) {
							case "PropertyName":
								entityChangeLogItemChangedProperty.PropertyName = item.Value;
								break;
	
							case "OldValue":
						        entityChangeLogItemChangedProperty.OldValue = item.Value;
								break;
	
							case "NewValue":
						        entityChangeLogItemChangedProperty.NewValue = item.Value;
								break;
						}
					}
                    current.ChangedProperties.Add(entityChangeLogItemChangedProperty);
				}
			}

		    // Checked for null here, whereas ChangedProperties above is guarded with HasNode.
		    if (this.XmlInterpreter.GetAggregatedNode("ChangedNodes") != null)
            {
                foreach (var changedNode in this.XmlInterpreter.GetAggregatedNode("ChangedNodes").Elements())
                {
                    // GetChangedNodeItem returns null for an element with no children, so
                    // ChangedNodes can hold null entries.
                    current.ChangedNodes.Add(this.GetChangedNodeItem(changedNode));
                }
            }
		}

        
        /// <summary>
        /// Gets an EntityChangeLogItemChangedNode instances from an XmlInterpreter within the xml.
        /// </summary>
        /// <param name="parentElement">The element wich has elements in it to parse.</param>
        /// <returns>The corresponding EntityChangeLogItemChangedNode.</returns>
	    private EntityChangeLogItemChangedNode GetChangedNodeItem(XElement parentElement)
	    {
            // Builds a node and recurses into its "Item" children; the nesting depth follows the
            // XML.
            if(parentElement.HasElements)
            {
                var entChangeLogItemChangedNode = new EntityChangeLogItemChangedNode();

                foreach (var element in parentElement.Elements())
                {
                    switch (element.Name.LocalName)
                    {
                        case "Value":
                            entChangeLogItemChangedNode.Value = element.Value;
                            break;

                        case "Item":
                            // Only one nested Item is kept; a later "Item" sibling overwrites an
                            // earlier one.
                            entChangeLogItemChangedNode.Item = this.GetChangedNodeItem(element);
                            break;
                    }
                }
                return entChangeLogItemChangedNode;
            }
            return null;
	    }

	    #endregion
	}
}
