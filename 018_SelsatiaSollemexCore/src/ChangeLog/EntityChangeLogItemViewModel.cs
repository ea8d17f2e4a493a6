/*
 * Builds the display text of a change log entry for a created, updated or deleted entity. The
 * constructor calls SetMessageString once, and it fills Message from the model's action type. The
 * text uses the localized name of the entity's type and, for updates, one line per changed
 * property joined by NewLine. GetChangedNodesChildTree and GetLocalizedPropertyName supply the
 * path and property text that the update messages embed.
 */
namespace Selsatia.Sollemex.Core.ChangeLog
{
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using Selsatia.Sollemex.Core.Contracts.ChangeLog;
    using Selsatia.Sollemex.Core.Interfaces.ChangeLog;
    using Selsatia.Sollemex.Universal.Types;

    /// <summary>
    /// A view model for a model entity change.
    /// </summary>
    public class EntityChangeLogItemViewModel : ChangeLogItemViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EntityChangeLogItemViewModel"/> class.
        /// </summary>
        /// <param name="model">The entity change log item's model.</param>
        /// <param name="groupHeaderCreator">The creator to create the change log item's group header.</param>
        public EntityChangeLogItemViewModel(IEntityChangeLogItemModel model, IChangeLogItemsGroupHeaderCreator groupHeaderCreator)
            : base(model, groupHeaderCreator)
        {
            // Message is built once, when the object is constructed; later changes to the model
            // are not reflected.
            SetMessageString();
        }

        private void SetMessageString()
        {
            var model = this.Model as IEntityChangeLogItemModel;
            var entityType = model.ChangedEntitySubType;
            var changeActionType = model.ChangeActionType;
            dynamic convertedEntityType;

            if (!string.IsNullOrWhiteSpace(entityType))
            {
                // A non-empty sub-type string is converted with the TypedElementSubTypeEnum
                // converter first.
                convertedEntityType = TypeDescriptor.GetConverter(typeof(TypedElementSubTypeEnum)).ConvertFrom(entityType);
                if (convertedEntityType == null)
                {
                    // Falls back to the UiTypeEnum converter when the sub-type converter yields
                    // null.
                    convertedEntityType = TypeDescriptor.GetConverter(typeof(UiTypeEnum)).ConvertFrom(entityType);
                }
            }
            else
            {
                // Without a sub-type, the entity's main type is converted through the EntityType
                // converter instead.
                convertedEntityType = TypeDescriptor.GetConverter(typeof(EntityType)).ConvertFrom(model.ChangedEntityType);
            }

            // The converted value is dynamic, so its runtime enum type is passed to Enum.GetName
            // to get the member name used as a resource key.
            string entityTypeName = convertedEntityType != null
                ? Enum.GetName(convertedEntityType.GetType(), convertedEntityType)
                : null;
            // resourceString is the localized entity type name inserted into every message below.
            var resourceString = Resources.Resources.ResourceManager.GetString(entityTypeName);

            switch (changeActionType)
            {
                case "Create":
                    Message = string.Format(CultureInfo.CurrentUICulture, Resources.Resources.ChangeLogMessageCreate, resourceString);
                    break;
                case "Update":
                    var changedNodesChildTree = string.Empty;
                    if (model.ChangedNodes != null)
                    {
                        foreach (var changedNode in model.ChangedNodes)
                        {
                            // Each changed node adds its own " -> ..." chain, and the chains are
                            // concatenated in node order. For example, a node "Inputs" whose Item
                            // is "Value", on an entity named "Lamp", adds " -> Inputs -> Lamp"
                            // when no resources match.
                            changedNodesChildTree += GetChangedNodesChildTree(changedNode, model.ChangedEntityName);
                        }
                    }

                    if (model.ChangedProperties != null)
                    {
                        foreach (var changedProperty in model.ChangedProperties)
                        {
                            if (changedProperty.PropertyName == "Password")
                            {
                                // Password changes get a fixed message that shows neither the old
                                // nor the new value.
                                NewLine();
                                Message += Resources.Resources.PasswordChanged;
                            }
                            else
                            {
                                // Any property whose name contains "Visibility" takes the
                                // visibility case. Other names are localized before the switch, so
                                // the "Enabled" case matches only when localization yields exactly
                                // "Enabled".
                                string property = changedProperty.PropertyName.Contains("Visibility")
                                    ? "Visibility" : GetLocalizedPropertyName(changedProperty.PropertyName);
                                NewLine();

                                switch (property)
                                {
                                    case "Enabled":
                                        // NewValue is compared case-sensitively with "true"; any
                                        // other value, including "True" or null, gives the
                                        // disabled text.
                                        Message += changedProperty.NewValue == "true"
                                            ? string.Format(
                                                CultureInfo.CurrentUICulture,
                                                Resources.Resources.ChangeLogMessageEnabled,
                                                resourceString + changedNodesChildTree)
                                            : string.Format(
                                                CultureInfo.CurrentUICulture,
                                                Resources.Resources.ChangeLogMessageDisabled,
                                                resourceString + changedNodesChildTree);
                                        break;
                                    case "Visibility":
                                        Message += changedProperty.NewValue == "true"
                                            ? string.Format(
                                                CultureInfo.CurrentUICulture,
                                                Resources.Resources.ChangeLogMessageVisible,
                                                resourceString + changedNodesChildTree)
                                            : string.Format(
                                                CultureInfo.CurrentUICulture,
                                                Resources.Resources.ChangeLogMessageInvisible,
                                                resourceString + changedNodesChildTree);
                                        break;
                                    default:
                                        // The property name and both values are passed through the
                                        // localizer, and each falls back to its raw text.
                                        var propertyInformation = string.Format(
                                            CultureInfo.CurrentUICulture,
                                            Resources.Resources.ChangeLogInnerMessage,
                                            GetLocalizedPropertyName(changedProperty.PropertyName),
                                            GetLocalizedPropertyName(changedProperty.OldValue),
                                            GetLocalizedPropertyName(changedProperty.NewValue));

                                        // This case leaves out changedNodesChildTree, unlike the
                                        // enabled and visibility cases.
                                        Message += string.Format(
                                            CultureInfo.CurrentUICulture,
                                            Resources.Resources.ChangeLogMessageUpdate,
                                            resourceString,
                                            propertyInformation);
                                        break;
                                }
                            }
                        }
                    }

                    // If no property produced any text, a single update message is built with the
                    // node path in place of property details.
                    if (Message == string.Empty)
                    {
                        Message = string.Format(CultureInfo.CurrentUICulture, Resources.Resources.ChangeLogMessageUpdate, resourceString, changedNodesChildTree);
                    }

                    break;
                case "Delete":
                    // Delete messages name both the entity type and the entity's own name.
                    Message = string.Format(CultureInfo.CurrentUICulture, Resources.Resources.ChangeLogMessageDelete, resourceString, model.ChangedEntityName);
                    break;
                default:
                    // Unknown action types produce an empty message.
                    Message = string.Empty;
                    break;
            }
        }

        /// <summary>
        /// Adds a new line if needed.
        /// </summary>
        private void NewLine()
        {
            // The separator goes in only once Message has content, so the first entry has no
            // leading line break.
            if (Message != string.Empty)
            {
                Message += Environment.NewLine;
            }
        }

        /// <summary>
        /// Gets the child tree representation of the changed nodes.
        /// </summary>
        /// <param name="changedNodes">The changed nodes.</param>
        /// <param name="changedEntityName">The changed entity name.</param>
        /// <returns>The child tree representation of the changed nodes.</returns>
        private string GetChangedNodesChildTree(EntityChangeLogItemChangedNode changedNodes, string changedEntityName)
        {
            string childTree = string.Empty;
            if (changedNodes != null)
            {
                // The node value "Value" stands for the entity itself and is replaced by its name.
                var node = changedNodes.Value == "Value" ? changedEntityName : changedNodes.Value;
                // Uses the resource text when one exists for the node, otherwise the raw node
                // value.
                childTree = " -> " + (Resources.Resources.ResourceManager.GetString(node) ?? node);
                // Recurses down the Item chain and stops when a null node returns an empty string.
                childTree += GetChangedNodesChildTree(changedNodes.Item, changedEntityName);
            }

            return childTree;
        }

        private string GetLocalizedPropertyName(string propertyName)
        {
            // Returns the raw name when the localizer has no entry for it.
            return ChangeLogLocalizer.Localize(propertyName) ?? propertyName;
        }
    }
}
