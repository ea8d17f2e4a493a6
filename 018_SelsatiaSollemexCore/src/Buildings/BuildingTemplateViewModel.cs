/*
 * Describes one kind of location (a building, building part, room or other subtype) as a
 * serializable library entry that wraps a LocationModel template. The template is built either
 * from a subtype and icon id or from SerializationInfo. GetObjectData writes the same seven fields
 * under keys taken from the template's property names, so the write order and the read order must
 * stay in step. SubType, Type and UiType read and write the template directly. SortGroup is
 * derived from the subtype once the template exists, and the instance hands itself out as its own
 * drag-and-drop transfer object.
 */
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using System.Text;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
using Selsatia.Sollemex.Universal.Types;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Converter;
using System.Windows;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Buildings.Models;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Buildings.ViewModel;
using Selsatia.Sollemex.Core.Contracts.User;
using Selsatia.Sollemex.Universal;

namespace Selsatia.Sollemex.Core.Buildings
{
    [Serializable]
    public class BuildingTemplateViewModel : ILocationViewModelTemplate
    {
        private ISmartIndex smartIndex;

        public BuildingTemplateViewModel(TypedElementSubTypeEnum subType, string iconIndex)
        {
            // A null icon id falls back to a fixed default id, so IconId is never null on this
            // path.
            var index = iconIndex ?? "63";
            ModelTemplate = new LocationModel(null)
            {
                Type = TypedElementTypeEnum.Location,
                SubType = subType,
                EntityName = GetName(subType),
                LogicalName = GetLogicalName(subType),
                IconId = index,
                UiType = (UiTypeEnum)(new UiTypeEnumConverter().ConvertFrom(Enum.GetName(typeof(TypedElementSubTypeEnum), subType)) ?? default(UiTypeEnum)),
                Tilesize = 1
            };
            // SetFirstSortGroup reads SubType through ModelTemplate, so it must run only after the
            // template has been assigned.
            SetFirstSortGroup();
        }

        protected BuildingTemplateViewModel(SerializationInfo info, StreamingContext context)
        {
            var template = new LocationModel(null);
            // Each key is the template property's name as resolved by PropertyNameResolver, the
            // same keys GetObjectData writes, so a renamed property still round-trips as long as
            // both sides use the resolver.
            template.Type = (TypedElementTypeEnum)info.GetValue(PropertyNameResolver.GetPropertyName(() => ModelTemplate.Type), typeof(TypedElementTypeEnum));
            template.SubType = (TypedElementSubTypeEnum)info.GetValue(PropertyNameResolver.GetPropertyName(() => ModelTemplate.SubType), typeof(TypedElementSubTypeEnum));
            template.EntityName = (string)info.GetValue(PropertyNameResolver.GetPropertyName(() => ModelTemplate.EntityName), typeof(string));
            template.IconId = (string)info.GetValue(PropertyNameResolver.GetPropertyName(() => ModelTemplate.IconId), typeof(string));
            template.LogicalName = (string)info.GetValue(PropertyNameResolver.GetPropertyName(() => ModelTemplate.LogicalName), typeof(string));
            template.UiType = (UiTypeEnum)info.GetValue(PropertyNameResolver.GetPropertyName(() => ModelTemplate.UiType), typeof(UiTypeEnum));
            template.ForeignUrnAssociationCollection = (IEnumerable<QualifiedName>)info.GetValue(PropertyNameResolver.GetPropertyName(() => ModelTemplate.ForeignUrnAssociationCollection), typeof(IEnumerable<QualifiedName>));
            // Tilesize is not part of the serialized data, so it is forced back to 1 here, as in
            // the public constructor.
            template.Tilesize = 1;
            ModelTemplate = template;
            SetFirstSortGroup();
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public int SortGroup { get; private set; }

        public string CantAddText => Selsatia.Sollemex.Resources.Resources.ToolTipCantAddToCurrentSelection;

        public string DragDropMessage => Name;

        public Visibility LibraryVisible { get; set; }

        public ILocationModel ModelTemplate { get; protected set; }

        public string Name => ModelTemplate.EntityName;

        /// <summary>
        /// The SmartIndex is created once, on first access, and then reused. Its getter and setter
        /// lambdas read ModelTemplate on each call, so they always act on the current template's
        /// SmartIndex.
        /// </summary>
        public ISmartIndex SmartIndex => smartIndex ?? (smartIndex = new SmartIndex(() => ModelTemplate.SmartIndex, newValue => ModelTemplate.SmartIndex = newValue));

        public TypedElementSubTypeEnum SubType
        {
            get { return ModelTemplate.SubType; }
            set { ModelTemplate.SubType = value; }
        }

        public TypedElementTypeEnum Type
        {
            get { return ModelTemplate.Type; }
            set { ModelTemplate.Type = value; }
        }

        public UiTypeEnum UiType
        {
            get { return ModelTemplate.UiType; }
            set { ModelTemplate.UiType = value; }
        }

        public ITransferObject CreateTransferObject()
        {
            // The drag payload is this same instance, not a copy.
            return this;
        }

        /// <summary>
        /// Only these seven template fields are stored, and Tilesize and SmartIndex are left out. A
        /// field added here also needs a matching read in the protected constructor.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(PropertyNameResolver.GetPropertyName(() => ModelTemplate.Type), ModelTemplate.Type);
            info.AddValue(PropertyNameResolver.GetPropertyName(() => ModelTemplate.SubType), ModelTemplate.SubType);
            info.AddValue(PropertyNameResolver.GetPropertyName(() => ModelTemplate.EntityName), ModelTemplate.EntityName);
            info.AddValue(PropertyNameResolver.GetPropertyName(() => ModelTemplate.IconId), ModelTemplate.IconId);
            info.AddValue(PropertyNameResolver.GetPropertyName(() => ModelTemplate.LogicalName), ModelTemplate.LogicalName);
            info.AddValue(PropertyNameResolver.GetPropertyName(() => ModelTemplate.UiType), ModelTemplate.UiType);
            info.AddValue(PropertyNameResolver.GetPropertyName(() => ModelTemplate.ForeignUrnAssociationCollection), ModelTemplate.ForeignUrnAssociationCollection);
        }

        public void OnPropertyChanged(System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The null-conditional call skips raising the event when nothing has subscribed.
            PropertyChanged?.Invoke(this, e);
        }

        public override string ToString()
        {
            return Name;
        }

        private string GetLogicalName(TypedElementSubTypeEnum subType)
        {
            // The default mapping is looked up for EntityType.SecurityGroup by the subtype's
            // string form. If the mapping returns null, the enum name is used, so an unmapped
            // Building yields "Building".
            return LogicalNameDefaultMapping.GetLogicalName(EntityType.SecurityGroup, subType.ToString())
                ?? Enum.GetName(typeof(TypedElementSubTypeEnum), subType);
        }

        private string GetName(TypedElementSubTypeEnum subType)
        {
            // The enum name is the resource key. For a value outside the enum, GetName returns
            // null and the numeric ToString is used instead. A key with no resource makes
            // GetString return null, which leaves Name null.
            return Selsatia.Sollemex.Resources.Resources.ResourceManager.GetString(Enum.GetName(typeof(TypedElementSubTypeEnum), subType) ?? subType.ToString());
        }

        /// <summary>
        /// Library order: building (villa) 1, building part (apartment) 2, room (lodging) 3, every other subtype 4.
        /// </summary>
        private void SetFirstSortGroup()
        {
            switch (SubType)
            {
                case TypedElementSubTypeEnum.Building:
                    SortGroup = 1;
                    break;
                case TypedElementSubTypeEnum.BuildingPart:
                    SortGroup = 2;
                    break;
                case TypedElementSubTypeEnum.Room:
                    SortGroup = 3;
                    break;
                default:
                    SortGroup = 4;
                    break;
            }
        }
    }
}
