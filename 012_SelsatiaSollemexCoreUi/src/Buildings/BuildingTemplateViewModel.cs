/*
 * Represents a draggable building element template. It wraps a location model built from a subtype
 * and hands itself out as the drag-drop transfer object. Its Type, SubType, UiType, name and smart
 * index all read and write through that model. It serializes as the four values Type, SubType,
 * UiType and EntityName, which the protected constructor reads back. The public constructor
 * derives UiType and a localized display name from the subtype.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Windows;
using Selsatia.Sollemex.Core.Buildings.Models;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Buildings.ViewModel;
using Selsatia.Sollemex.Core.Model;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
using Selsatia.Sollemex.Universal.Interfaces.DragDropTransferMechanism;
using Selsatia.Sollemex.Universal.Types;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Converter;
namespace Selsatia.Sollemex.Core.Ui.Buildings {
    [System.Serializable]
    public class BuildingTemplateViewModel : ILocationViewModelTemplate {
        #region Propertymembers

        private ISmartIndex smartIndex;
        /// <summary>
        /// Field initializers run before either constructor body, so both converters are ready when
        /// the public constructor uses them.
        /// </summary>
        private readonly TypedElementSubTypeEnumConverter subTypeEnumConverter = new TypedElementSubTypeEnumConverter();
        private readonly UiTypeEnumConverter uiTypeEnumConverter = new UiTypeEnumConverter();

        #endregion

        #region Constructor

        public BuildingTemplateViewModel(TypedElementSubTypeEnum subType) {
            this.ModelTemplate = new LocationModel(null) {
                Type = TypedElementTypeEnum.Location,
                SubType = subType,
                UiType = (UiTypeEnum)uiTypeEnumConverter.ConvertFrom(this.subTypeEnumConverter.ConvertToString(subType)),
                EntityName = this.GetName(subType)
            };
        }

        /// <summary>
        /// Rebuilds the model from the keys written by GetObjectData, so key names and value types
        /// in both methods must stay matched. SmartIndex and LibraryVisible are not part of the
        /// stored data.
        /// </summary>
        protected BuildingTemplateViewModel(SerializationInfo info, StreamingContext context) {
            this.ModelTemplate = new LocationModel(null) {
                Type = (TypedElementTypeEnum)info.GetValue("Type", typeof(TypedElementTypeEnum)),
                SubType = (TypedElementSubTypeEnum)info.GetValue("SubType", typeof(TypedElementSubTypeEnum)),
                UiType = (UiTypeEnum)info.GetValue("UiType", typeof(UiTypeEnum)),
                EntityName = (string)info.GetValue("EntityName", typeof(string))
            };
        }
        #endregion

        #region Methods

        public ITransferObject CreateTransferObject() {
            // The template itself is the transfer object, so drop targets receive this instance
            // together with its model template.
            return this;
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context) {
            info.AddValue("Type", this.ModelTemplate.Type);
            info.AddValue("SubType", this.ModelTemplate.SubType);
            info.AddValue("UiType", this.ModelTemplate.UiType);
            info.AddValue("EntityName", this.ModelTemplate.EntityName);
        }

        public void OnPropertyChanged(PropertyChangedEventArgs e) {
            var handler = this.PropertyChanged;
            if(handler != null) {
                handler(this, e);
            }
        }

        public override string ToString() {
            return this.Name;
        }

        private string GetName(TypedElementSubTypeEnum subtype) {
            // The display name is the resource whose key is the subtype's enum name; for example,
            // subtype Building looks up the resource "Building".
            return Resources.Resources.ResourceManager.GetString(System.Enum.GetName(typeof(TypedElementSubTypeEnum), subtype));
        }
        #endregion

        #region Implementation of IDragSource

        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region Properties

        public string CantAddText {
            get {
                return Resources.Resources.ToolTipCantAddToCurrentSelection;
            }
        }

        public string DragDropMessage {
            get {
                return this.Name;
            }
        }

        /// <summary>
        /// Not written by GetObjectData, so it returns to its default after deserialization.
        /// </summary>
        public Visibility LibraryVisible {
            get;set;
        }

        public ILocationModel ModelTemplate
        {
            // The protected setter lets derived classes replace the model template.
            get; protected set;
        }

        public string Name {
            get {
                return this.ModelTemplate.EntityName;
            }
        }

        public ISmartIndex SmartIndex {
            get {
                // Created on first access and then cached. It reads and writes the model
                // template's SmartIndex on each call, so it stays in step with the model.
                return this.smartIndex ?? (this.smartIndex = new SmartIndex(
                    () => this.ModelTemplate.SmartIndex,
                    (newValue) => { this.ModelTemplate.SmartIndex = newValue; }));
            }
        }

        public TypedElementSubTypeEnum SubType {
            get {
                return this.ModelTemplate.SubType;
            }
            set {
                this.ModelTemplate.SubType = value;
            }
        }

        public TypedElementTypeEnum Type {
            get {
                return this.ModelTemplate.Type;
            }
            set {
                this.ModelTemplate.Type = value;
            }
        }

        public UiTypeEnum UiType {
            get {
                return this.ModelTemplate.UiType;
            }
            set {
                this.ModelTemplate.UiType = value;
            }
        }


        #endregion
    }
}
