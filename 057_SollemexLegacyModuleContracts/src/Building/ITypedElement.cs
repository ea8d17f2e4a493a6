/*
 * Describes a node in a structure of typed elements. Each node has a nullable type, a settable
 * tile size, a child location collection, a leaf flag, and commands for creation and resizing. It
 * combines drag source, drop target, positioning and structure item contracts. It also exposes two
 * ghost preview collections for its children and a flag for showing a message when a child is
 * created.
 */
using System.ComponentModel;
using System.Windows.Input;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
using Selsatia.Sollemex.Universal.Types;

namespace Sollemex.LegacyModule.Contracts.Building
{
    public interface ITypedElement :
        IDynamicViewModel,
        IViewModel,
        IDataErrorInfo,
        IDragSource,
        IDropTarget,
        IAutoSelectConsumer,
        ILocation,
        ILocationBase,
        IDetachable,
        IStructureItem,
        IPositionable,
        INotifyPropertyChanged,
        INotifyActionPerformed
    {
        /// <summary>
        /// Type is nullable, so callers must handle elements that carry no type.
        /// </summary>
        TypedElementTypeEnum? Type { get; }

        int TileSize { get; set; }

        ILocationCollection ChildCollection { get; }

        ICommand CreateBuildingCommand { get; }

        ICommand CreateCommand { get; }

        bool IsLeafNode { get; }

        ICommand ChangeSizeCommand { get; }

        ICommand CreateBuildingTypeCommand { get; }

        void ChangeTileSize(int value);

        bool ShowLocateableMessageOnCreateChild { get; set; }

        IGhostPreviewCollection PreviewEnabledChildCollection { get; }

        IGhostPreviewCollection PreviewableChildren { get; }
    }
}
