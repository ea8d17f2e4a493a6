/*
 * A draggable channel view template view model that carries drag-drop info and its template model.
 */
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
namespace Selsatia.Sollemex.Core.Ui.Interfaces
{
    public interface IChannelViewTemplateViewModel : IDragDropInfo, IDragSource
    {
        IChannelViewTemplateModel Model { get; }
    }
}
