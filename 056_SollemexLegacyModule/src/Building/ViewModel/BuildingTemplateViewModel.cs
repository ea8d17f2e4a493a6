/*
 * Wraps a dynamic model template as a building template for the view layer. The constructor sets
 * the template's type to building, stores the subtype as a string, and sets the display name by
 * looking up that subtype in the resources. SubType parses the stored string back to the enum on
 * each read, and Name, ToString and DragDropMessage all return the same EntityName. SmartIndex is
 * built on first use over delegates that read and write the template, and property-change
 * subscribers live in a non-serialized field that is updated without locks.
 */
#pragma warning disable 1591

namespace Sollemex.LegacyModule.Building.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.Serialization;
    using System.Text;
    using System.Windows;
    using Sollemex.LegacyModule.Contracts.View;
    using Contracts.ViewModel;
    using Selsatia.Sollemex.ConfigurationServiceClient.Common;
    using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
    using Selsatia.Sollemex.Core.Contracts.Primitives;
    using Selsatia.Sollemex.Core.Contracts.VisualisationConfiguration;
    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Universal.Common;
    using Selsatia.Sollemex.Universal.Facade;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
    using Selsatia.Sollemex.Universal.Types;
    using LegacyModule.Core;
    using Models;
    [Serializable]
    public class BuildingTemplateViewModel : DynamicViewModelTemplate, IBuildingTemplateViewModel
    {
        public BuildingTemplateViewModel(TypedElementSubTypeEnum subType, IDynamicTemplate modelTemplate)
            : base(modelTemplate)
        {
            ModelTemplate.Type = TypedElementTypeEnum.Building;
            // Must run before the next line, because GetName reads SubType, which parses this
            // string; swapping the two would parse the template's previous subtype.
            ModelTemplate.Subtype = GetBuildingSubTypeString(subType);
            ModelTemplate.EntityName = GetName();

        }

        /// <summary>
        /// Runs on deserialization and skips the setup in the other constructor, so Type, Subtype
        /// and EntityName are not reassigned here.
        /// </summary>
        protected BuildingTemplateViewModel(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }


        /// <summary>
        /// The field target puts the attribute on the event's backing field, so subscribers are not
        /// serialized and a deserialized instance starts with none.
        /// </summary>
        [field:NonSerialized]
        private PropertyChangedEventHandler propertyChangedHandler;

        public string CantAddText
        {
            get
            {
                return Contracts.Properties.Resources.ToolTipCantAddToCurrentSelection;
            }
        }

        private ISmartIndex smartIndex;

        public TypedElementSubTypeEnum SubType
        {
            get
            {
                // Parsed on every read; a Subtype string that the enum converter cannot parse
                // makes this getter throw.
                return (TypedElementSubTypeEnum)TypeDescriptor.GetConverter(typeof(TypedElementSubTypeEnum)).ConvertFrom(ModelTemplate.Subtype);
            }
        }

        public string Name
        {
            get
            {
                return ModelTemplate.EntityName;
            }
        }

        public Visibility LibraryVisible
        {
            get;
            set;
        }

        public string DragDropMessage
        {
            get
            {
                return Name;
            }
        }

        public ISmartIndex SmartIndex
        {
            get
            {
                // Created once, but its delegates read and write ModelTemplate.SmartIndex on each
                // call, so the wrapper always reflects the template's current value.
                return smartIndex ?? (smartIndex = new SmartIndex(() => ModelTemplate.SmartIndex, (string newValue) => ModelTemplate.SmartIndex = newValue));
            }
        }

        public override string ToString()
        {
            return Name;
        }

        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                var handler = propertyChangedHandler;
                PropertyChangedEventHandler newHandler;
                PropertyChangedEventHandler comparand;
                // Combine builds a new list from the snapshot, and CompareExchange stores it only
                // if the field still holds that snapshot; otherwise another thread got in first,
                // and the loop retries with the returned value, so no concurrent add is lost.
                do
                {
                    comparand = handler;
                    newHandler = (PropertyChangedEventHandler)Delegate.Combine(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref propertyChangedHandler, newHandler, comparand);
                } while (handler != comparand);
            }
            remove
            {
                var handler = propertyChangedHandler;
                PropertyChangedEventHandler newHandler;
                PropertyChangedEventHandler comparand;
                do
                {
                    comparand = handler;
                    // Removing a handler that was never added leaves the list unchanged and exits
                    // after one pass.
                    newHandler = (PropertyChangedEventHandler)Delegate.Remove(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref propertyChangedHandler, newHandler, comparand);
                } while (handler != comparand);
            }
        }

        public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // The local copy keeps a concurrent removal that sets the field to null from causing a
            // null call between the check and the invocation.
            var handler = propertyChangedHandler;
            if (handler != null)
                handler(this, e);
        }

        private static string GetBuildingSubTypeString(TypedElementSubTypeEnum subType)
        {
            TypeConverter converter = TypeDescriptor.GetConverter(typeof(TypedElementSubTypeEnum));
            string typedElementSubType = (string)converter.ConvertTo(subType, typeof(string));
            return typedElementSubType;
        }

        private string GetName()
        {
            // Uses the enum member name as the resource key; a missing key makes GetString return
            // null, which becomes the EntityName.
            return Contracts.Properties.Resources.ResourceManager.GetString(Enum.GetName(typeof(TypedElementSubTypeEnum), SubType));
        }
    }
}
