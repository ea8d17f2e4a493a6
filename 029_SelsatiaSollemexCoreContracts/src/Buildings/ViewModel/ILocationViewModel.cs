using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Interfaces;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Contracts.Buildings.ViewModel
{
    /// <summary>
    /// View model of one location tile. It is a drag source, a drop target and a tile container at
    /// once, so one instance takes part on both ends of drag and drop.
    /// </summary>
    public interface ILocationViewModel : IDropTarget, IDragSource, IDetachable, IViewModel, INotifyPropertyChanged, IBuildingTileViewItemContainer, INotifyActionPerformed, ISupportsChangeIcon
    {
        /// <summary>
        /// Updates the actual width and height of toe item
        /// </summary>
        ICommand ChangeSizeCommand { get; }

        /// <summary>
        /// Command that creates a child element of this location.
        /// </summary>
        ICommand CreateCommand { get; }

        //for window drag drop sources
        TypedElementSubTypeEnum SubType { get; }
        /// <summary>
        /// Type and SubType describe what this location is when it acts as a drag source.
        /// </summary>
        TypedElementTypeEnum Type { get; }

        /// <summary>
        /// Persistent location data behind this view model.
        /// </summary>
        ILocationModel Model { get; }

        /// <summary>
        /// Should the locatable messages be shown when a child locatable or location will be created?
        /// </summary>
        bool ShowLocatableMessageOnCreateChild { get; set; }

        /// <summary>
        /// Zones of the location that are security areas.
        /// </summary>
        IEnumerable<IZoneModel> SecurityAreas { get; }

        /// <summary>
        /// Zones of the location that are DCS lines.
        /// </summary>
        IEnumerable<IZoneModel> DcsLines { get; }

        IZoneModel SelectedSecurityArea { get; }

        IZoneModel SelectedDcsLine { get; }

        /// <summary>
        /// Marks a leaf location, below which the tree has no further levels.
        /// </summary>
        bool IsEndOfLocationTree { get; set; }

        /// <summary>
        /// WPF visibility of the security part of the tile.
        /// </summary>
        Visibility ShowSecurity { get; }

        /// <summary>
        /// Sets the tile size from a size value.
        /// </summary>
        void ChangeTileSize(int value);
        /// <summary>
        /// Creates an element from the template and returns its id. No action message is shown
        /// unless withActionMessage is set.
        /// </summary>
        IIdObject CreateTypedElement(ILocationViewModelTemplate buildingTemplate, bool withActionMessage = false);
    }
}
