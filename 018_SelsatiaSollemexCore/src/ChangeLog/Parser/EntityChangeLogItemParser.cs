/*
 * Builds an entity change-log model from a syndication item whose SubType is "Entity".
 * InternalParse first copies the scalar fields. It then turns each ChangedProperties child into an
 * EntityChangeLogItemChangedProperty, and each ChangedNodes child into a chain of
 * EntityChangeLogItemChangedNode built by the recursive GetChangedNodeItem.
 */
using System;
using Selsatia.Sollemex.Core.ChangeLog.Models;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Interfaces.ChangeLog;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Types;
using System.Xml.Linq;

namespace Selsatia.Sollemex.Core.ChangeLog.Parser
{
    public class EntityChangeLogItemParser : EntityParserBase, IChangeLogItemParser
    {
        public EntityChangeLogItemParser(Func<XElement, IXmlInterpreter> xmlInterpreterCreator)
            : base(xmlInterpreterCreator)
        {
        }

        public override EntityType Category => EntityType.ChangeLog;

        public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
        {
            var model = new EntityChangeLogItemModel(syndicationItem.Id);
            this.Parse(model, syndicationItem);

            return model;
        }

        public override bool CanExecute(XElement xml) => this.CreateXmlInterpreter(xml).GetNodeValue("SubType").Equals("Entity");

        protected override void InternalParse(IXmlInterpreter xmlInterpreter, IServiceObject serviceObject)
        {
            var model = (EntityChangeLogItemModel)serviceObject;

            model.ChangedObjectUri = xmlInterpreter.GetNodeValue("ChangedObjectUri");
            model.ChangeActionType = xmlInterpreter.GetNodeValue("Action");
            model.ContentType = xmlInterpreter.GetNodeValue("ContentType");
            model.ChangedEntityType = xmlInterpreter.GetNodeValue("ChangedEntityType");
            model.ChangedEntitySubType = xmlInterpreter.GetNodeValue("ChangedEntitySubType");
            model.ChangedEntityName = xmlInterpreter.GetNodeValue("ChangedEntityName");

            // Only children that have sub-elements become properties; a leaf child under
            // ChangedProperties is skipped.
            if (xmlInterpreter.HasNode("ChangedProperties"))
            {
                foreach (var property in xmlInterpreter.GetAggregatedNode("ChangedProperties").Elements())
                {
                    if (property.HasElements)
                    {
                        var changedProperty = new EntityChangeLogItemChangedProperty();
                        // Sub-elements may come in any order. Unknown names are ignored, a missing
                        // one leaves its field null, and a repeated one keeps the last value.
                        foreach (var propertyItem in property.Elements())
                        {
                            switch (propertyItem.Name.LocalName)
                            {
                                case "PropertyName":
                                    changedProperty.PropertyName = propertyItem.Value;
                                    break;

                                case "OldValue":
                                    changedProperty.OldValue = propertyItem.Value;
                                    break;

                                case "NewValue":
                                    changedProperty.NewValue = propertyItem.Value;
                                    break;
                            }
                        }

                        model.ChangedProperties.Add(changedProperty);
                    }
                }
            }

            // Unlike ChangedProperties, presence here is tested by a non-null aggregated node.
            // Every child is added, including the null result for a child with no sub-elements.
            if (xmlInterpreter.GetAggregatedNode("ChangedNodes") != null)
            {
                foreach (var changedNode in xmlInterpreter.GetAggregatedNode("ChangedNodes").Elements())
                {
                    model.ChangedNodes.Add(this.GetChangedNodeItem(changedNode));
                }
            }
        }

        /// <summary>
        /// Returns null for an element with no child elements. Otherwise it returns a node whose
        /// Value and Item come from children of those names, recursing once per nesting level. For
        /// example, Value A with an Item holding Value B gives node A whose Item is node B, and B's
        /// Item stays null. An Item with no children also sets Item to null.
        /// </summary>
        private EntityChangeLogItemChangedNode GetChangedNodeItem(XElement parentElement)
        {
            if (parentElement.HasElements)
            {
                var changedNode = new EntityChangeLogItemChangedNode();

                foreach (var node in parentElement.Elements())
                {
                    switch (node.Name.LocalName)
                    {
                        case "Value":
                            changedNode.Value = node.Value;
                            break;

                        case "Item":
                            // A later Item sibling replaces an earlier one, so only the last
                            // nested chain is kept.
                            changedNode.Item = this.GetChangedNodeItem(node);
                            break;
                    }
                }

                return changedNode;
            }

            return null;
        }
    }
}
