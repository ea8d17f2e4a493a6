/*
 * Turns an entity change into display text. The entity's type is resolved to an enum value, and
 * its member name serves as the resource key for the localized type name. The change action then
 * chooses the message: a single line for create and delete, or, for update, one line per changed
 * property joined by line breaks. Unknown actions give an empty message.
 */
namespace Selsatia.Sollemex.Core.Ui.ChangeLog
{
    using System;
    using System.ComponentModel;
    using System.Globalization;

    using Selsatia.Sollemex.Core.ChangeLog;
    using Selsatia.Sollemex.Core.Interfaces.ChangeLog;
    using Selsatia.Sollemex.Resources;
    using Selsatia.Sollemex.Universal.Types;
    using Selsatia.Sollemex.Core.Contracts.ChangeLog;

    public class EntityChangeLogItemViewModel : ChangeLogItemViewModel
    {
        public EntityChangeLogItemViewModel(IEntityChangeLogItemModel model, IChangeLogItemsGroupHeaderCreator groupHeaderCreator)
            : base(model, groupHeaderCreator)
        {
            SetMessageString();
        }

        private void SetMessageString()
        {
            string subType = ((IEntityChangeLogItemModel)Model).ChangedEntitySubType;
            string changeActionType = ((IEntityChangeLogItemModel)Model).ChangeActionType;

            dynamic entityType;
            TypeConverter typeDescriptor;

            // A non-blank sub type is converted first as a TypedElementSubTypeEnum and, only when
            // that yields null, as a UiTypeEnum; without a sub type, the ChangedEntityType string
            // is converted as an EntityType.
            if (!string.IsNullOrWhiteSpace(subType))
            {
                typeDescriptor = TypeDescriptor.GetConverter(typeof(TypedElementSubTypeEnum));
                entityType = typeDescriptor.ConvertFrom(subType);
                if (entityType == null)
                {
                    typeDescriptor = TypeDescriptor.GetConverter(typeof(UiTypeEnum));
                    entityType = typeDescriptor.ConvertFrom(subType);
                }
            }
            else
            {
                typeDescriptor = TypeDescriptor.GetConverter(typeof(EntityType));
                entityType = typeDescriptor.ConvertFrom(((IEntityChangeLogItemModel)Model).ChangedEntityType);
            }

            // The enum member name is the resource key, so a member with no matching resource
            // gives a null type name, which the templates render as empty.
            string entityTypeOutputString =
                Resources.ResourceManager.GetString(Enum.GetName(entityType.GetType(), entityType));

            switch (changeActionType)
            {
                case "Create":
                    this.Message = string.Format(CultureInfo.CurrentUICulture, Resources.ChangeLogMessageCreate, entityTypeOutputString);
                    break;

                case "Update":
                    // Concatenates the node paths of all changed nodes, for example " -> A -> B"
                    // for a chain of two nodes, and is appended to the type name in the enable and
                    // visibility messages.
                    var changedNodesMessage = string.Empty;
                    if (((IEntityChangeLogItemModel)Model).ChangedNodes != null)
                    {
                        foreach (EntityChangeLogItemChangedNode changedNode in ((IEntityChangeLogItemModel)Model).ChangedNodes)
                        {
                            changedNodesMessage += this.GetChangedNodesChildTree(changedNode, ((IEntityChangeLogItemModel)Model).ChangedEntityName);
                        }
                    }

                    if (((IEntityChangeLogItemModel)Model).ChangedProperties != null)
                    {
                        foreach (EntityChangeLogItemChangedProperty changedProperty in ((IEntityChangeLogItemModel)Model).ChangedProperties)
                        {
                            // Passwords get a fixed text that shows neither the old nor the new
                            // value.
                            if (changedProperty.PropertyName == "Password")
                            {
                                this.NewLine();
                                this.Message += Resources.PasswordChanged;
                                continue;
                            }

                            // Every property whose name contains "Visibility" shares one case;
                            // other names are localized before the switch compares them.
                            string property = changedProperty.PropertyName.Contains("Visibility") ? "Visibility" : this.GetLocalizedPropertyName(changedProperty.PropertyName);

                            // Message starts empty from the base class, so the first line gets no
                            // leading line break.
                            this.NewLine();
                            switch (property)
                            {
                                case "Enabled":
                                    // Only the exact lowercase string "true" counts as enabled;
                                    // every other value, null included, gives the disabled
                                    // message.
                                    if (changedProperty.NewValue == "true")
                                    {
                                        this.Message += string.Format(CultureInfo.CurrentUICulture, Resources.ChangeLogMessageEnabled, entityTypeOutputString + changedNodesMessage);
                                    }
                                    else
                                    {
                                        this.Message += string.Format(CultureInfo.CurrentUICulture, Resources.ChangeLogMessageDisabled, entityTypeOutputString + changedNodesMessage);
                                    }

                                    break;

                                case "Visibility":
                                    if (changedProperty.NewValue == "true")
                                    {
                                        this.Message += string.Format(CultureInfo.CurrentUICulture, Resources.ChangeLogMessageVisible, entityTypeOutputString + changedNodesMessage);
                                    }
                                    else
                                    {
                                        this.Message += string.Format(CultureInfo.CurrentUICulture, Resources.ChangeLogMessageInvisible, entityTypeOutputString + changedNodesMessage);
                                    }

                                    break;

                                default:
                                    // Old and new values also go through the localizer, so values
                                    // that have a localization are shown localized. For example, a
                                    // property "Name" changed from "A" to "B" with no
                                    // localizations keeps all three raw strings.
                                    var changedValueMessage = string.Format(
                                        CultureInfo.CurrentUICulture, 
                                        Resources.ChangeLogInnerMessage,
                                        this.GetLocalizedPropertyName(changedProperty.PropertyName),
                                        this.GetLocalizedPropertyName(changedProperty.OldValue),
                                        this.GetLocalizedPropertyName(changedProperty.NewValue));
                                    this.Message += string.Format(CultureInfo.CurrentUICulture, Resources.ChangeLogMessageUpdate, entityTypeOutputString, changedValueMessage);
                                    break;
                            }
                        }
                    }

                    // Message is still empty here only when no changed properties were listed, so
                    // the update message then carries just the node path.
                    if (this.Message == string.Empty)
                    {
                        this.Message = string.Format(CultureInfo.CurrentUICulture, Resources.ChangeLogMessageUpdate, entityTypeOutputString, changedNodesMessage);
                    }

                    break;

                case "Delete":
                    this.Message = string.Format(CultureInfo.CurrentUICulture, Resources.ChangeLogMessageDelete, entityTypeOutputString, ((IEntityChangeLogItemModel)Model).ChangedEntityName);
                    break;

                default:
                    // Any action other than Create, Update and Delete clears the message.
                    this.Message = string.Empty;
                    break;
            }
        }

        /// <summary>
        /// Adds a line break only when Message already has text, so lines are separated but the
        /// message never starts with a break.
        /// </summary>
        private void NewLine()
        {
            if (this.Message != string.Empty)
            {
                this.Message += Environment.NewLine;
            }
        }

        /// <summary>
        /// Walks the node chain through Item recursively until it reaches a null node, adding "
        /// -&gt; " and one segment per node. A node whose value is "Value" stands for the changed
        /// entity and is replaced by its name. Each segment is the resource string for that key, or
        /// the key itself when no resource exists.
        /// </summary>
        private string GetChangedNodesChildTree(EntityChangeLogItemChangedNode changedNodes, string changedEntityName)
        {
            string result = string.Empty;

            if (changedNodes != null)
            {
                var value = changedNodes.Value == "Value" ? changedEntityName : changedNodes.Value;
                result = " -> " + (Resources.ResourceManager.GetString(value) ?? value);
                result += this.GetChangedNodesChildTree(changedNodes.Item, changedEntityName);
            }

            return result;
        }

        private string GetLocalizedPropertyName(string propertyName)
        {
            // An empty localization means none was found, and the original name is returned
            // instead.
            string localizedPropertyName = ChangeLogLocalizer.Localize(propertyName);

            return localizedPropertyName != string.Empty ? localizedPropertyName : propertyName;
        }
    }
}
