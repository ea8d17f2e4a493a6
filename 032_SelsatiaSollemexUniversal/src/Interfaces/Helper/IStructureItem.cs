/*
 * A structure tile with ghost-preview children and selection, drag, highlight, view and warning
 * state, context-menu names, icons, a colour code and commands to create, open, rename, show
 * details and resolve warnings, raising both property-change and action-performed notifications.
 */
using System.ComponentModel;
using System.Windows.Input;
using System.Windows.Media;

namespace Selsatia.Sollemex.Universal.Interfaces.Helper
{
    public interface IStructureItem : IPositionable, INotifyPropertyChanged, INotifyActionPerformed
    {
        IGhostPreviewCollection Children { get; }

        ICommand CreateCommand { get; }

        bool IsSelected { get; set; }

        /// <summary>
        /// The three menu properties are strings, so they carry menu names rather than menu
        /// objects.
        /// </summary>
        string TinyTileContextMenu { get; }

        string BigTileContextMenu { get; }

        string BigTileMenu { get; }

        string ContainerControlName { get; set; }

        bool IsDragSource { get; set; }

        bool ShowTileUnavailableMarker { get; }

        bool ShowTileMarker { get; }

        string TileMarkerToolTipText { get; }

        bool ClearMultiSelectionOnDrag { get; set; }

        string ActionMessage { get; }

        ICommand OpenCommand { get; }

        ICommand RenameCommand { get; }

        ICommand ShowDetailsCommand { get; }

        bool IsInView { get; set; }

        bool IsTinyTile { get; set; }

        string Name { get; set; }

        bool ShowWarningIcon { get; }

        bool IsHighlighted { get; set; }

        int ColorCode { get; }

        DrawingBrush WarningIcon { get; }

        ICommand ResolveWarningCommand { get; }

        string Icon { get; }

        string BigIcon { get; }

        bool IsDeletable { get; }
    }
}
