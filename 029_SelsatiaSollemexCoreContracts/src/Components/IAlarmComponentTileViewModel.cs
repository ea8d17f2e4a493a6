/*
 * Contract for a WPF tile showing an alarm component in a location, with size switching, localized
 * menu strings, a scroll position and a Prism delete confirmation request.
 */
using System.Windows;
using System.Windows.Input;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Prism.Interactivity.InteractionRequest;

namespace Selsatia.Sollemex.Core.Contracts.Components
{
    public interface IAlarmComponentTileViewModel :IStructureItem, IPositionable, INotifyActionPerformed, IDragSource, IViewModel
    {
        ICommand ChangeSizeCommand { get; }

        bool IsStandardTileSize { get; }
        string TripleSizeString { get; }
        string DeleteString { get; }
        string DragDropMessage { get; }
        bool IsDoubleTileSize { get; }
        string StandardSizeString { get; }
        string DoubleSizeString { get; }
        double ScrollPosition { get; set; }
        Visibility ShowSecurity { get; }
        string OpenString { get; }
        string RenameString { get; }
        /// <summary>
        /// A Prism InteractionRequest: the view model raises it with a Confirmation, and the view
        /// shows the prompt and reports the user's answer back.
        /// </summary>
        InteractionRequest<Confirmation> DeleteBuildingPartConfirmationRequest { get; }
        string ToolTipString { get; }
    }
}
