namespace Selsatia.Sollemex.Core.Buildings;

using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using Selsatia.Sollemex.Core.Buildings.Models;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Buildings.ViewModel;
using Selsatia.Sollemex.Core.Contracts.User;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
using Selsatia.Sollemex.Universal.Types;

/// <summary>
/// Dragsource für einen Locations-View
/// </summary>
[Serializable]
public class LocationViewModelTemplate : ILocationViewModelTemplate
{
    private ISmartIndex smartIndex;

    /// <summary>
    /// Initializes a new instance of the <see cref="LocationViewModelTemplate"/> class. 
    /// </summary>
    /// <param name="subType">The metadata type.</param>
    /// <param name="uiType">An Enum representing the concrete type of the building type instance.</param>
    /// <param name="iconId">The Icon Id. Only TypedElements that have an Icon Id specified will appear in the UI.</param>
    public LocationViewModelTemplate(TypedElementSubTypeEnum subType, UiTypeEnum uiType, int iconId, string name)
    {
        // Type is always Location; the template only creates rooms or areas, differing by subtype
        // and UI type.
        this.ModelTemplate = new LocationModel()
        {
            Type = TypedElementTypeEnum.Location,
            SubType = subType,
            UiType = uiType,
            IconId = iconId.ToString(),
            EntityName = name,
            LogicalName = LogicalNameDefaultMapping.GetLogicalName(EntityType.SecurityGroup, uiType.ToString()) ?? Enum.GetName(typeof(UiTypeEnum), uiType)
        };
    }

    /// <summary>
    /// Occurs when a property value changes.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    /// <inheritdoc/>
    public ILocationModel ModelTemplate { get; }

    /// <inheritdoc/>
    public string Name => this.ModelTemplate.EntityName;

    /// <inheritdoc/>
    public ISmartIndex SmartIndex => this.smartIndex ??= new SmartIndex(
        () => this.ModelTemplate.SmartIndex,
        newValue => this.ModelTemplate.SmartIndex = newValue);

    /// <inheritdoc/>
    public string CantAddText => global::Selsatia.Sollemex.Resources.Resources.ToolTipCantAddToCurrentSelection;

    /// <inheritdoc/>
    public string DragDropMessage => this.ModelTemplate.EntityName;

    /// <inheritdoc/>
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        // Only these five fields are written; SmartIndex and other model state are not serialized
        // and start fresh after deserialization. The keys must match those read in the
        // serialization constructor.
        info.AddValue(nameof(this.ModelTemplate.SubType), this.ModelTemplate.SubType);
        info.AddValue(nameof(this.ModelTemplate.UiType), this.ModelTemplate.UiType);
        info.AddValue(nameof(this.ModelTemplate.IconId), this.ModelTemplate.IconId);
        info.AddValue(nameof(this.ModelTemplate.EntityName), this.ModelTemplate.EntityName);
        info.AddValue(nameof(this.ModelTemplate.LogicalName), this.ModelTemplate.LogicalName);
    }

    /// <summary>
    /// This should be implemented by all classes which implement the <see cref="ITransferObject"/> interface.
    /// It is here for cases where the transfer object is also inherited from by another class.
    /// </summary>
    /// <returns>Returns the <see cref="ITransferObject"/> instance.</returns>
    public ITransferObject CreateTransferObject()
    {
        // Returns the template itself, so the drag payload is this serializable instance rather
        // than a copy.
        return this;
    }

    /// <summary>
    /// Raises the <see cref="PropertyChanged"/> event.
    /// </summary>
    /// <param name="e">The <see cref="PropertyChangedEventArgs"/> event arguments.</param>
    protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
    {
        this.PropertyChanged?.Invoke(this, e);
    }

    /// <summary>
    /// This constructor is needed for serialization from the runtime serialization.
    /// </summary>
    /// <param name="info">The <see cref="SerializationInfo"/> object.</param>
    /// <param name="context">The <see cref="StreamingContext"/> object.</param>
    protected LocationViewModelTemplate(SerializationInfo info, StreamingContext context)
    {
        // Type is set again here because it is never stored; LogicalName is restored as saved
        // instead of recomputed, so a changed default mapping does not alter already serialized
        // templates.
        this.ModelTemplate = new LocationModel()
        {
            Type = TypedElementTypeEnum.Location,
            SubType = (TypedElementSubTypeEnum)info.GetValue(nameof(this.ModelTemplate.SubType), typeof(TypedElementSubTypeEnum)),
            UiType = (UiTypeEnum)info.GetValue(nameof(this.ModelTemplate.UiType), typeof(UiTypeEnum)),
            IconId = (string)info.GetValue(nameof(this.ModelTemplate.IconId), typeof(string)),
            EntityName = (string)info.GetValue(nameof(this.ModelTemplate.EntityName), typeof(string)),
            LogicalName = (string)info.GetValue(nameof(this.ModelTemplate.LogicalName), typeof(string))
        };
    }
}
