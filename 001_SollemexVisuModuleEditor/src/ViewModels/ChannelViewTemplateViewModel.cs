/*
 * Adapts a channel template model for the template list and for drag and drop. Its name and drag
 * message come from the model, it always reports itself visible, and a drag yields a
 * ChannelInfoTransferObject around the same model.
 */
namespace Sollemex.VisuModule.Editor.ViewModels
{
    using Selsatia.Sollemex.Core.Contracts.Channel;
    using Selsatia.Sollemex.Core.DragDropTransferObjects;
    using Selsatia.Sollemex.Core.Ui.Interfaces;
    using System.Runtime.Serialization;
    using Selsatia.Sollemex.Universal.Interfaces.DragDrop;

    public class ChannelViewTemplateViewModel : IChannelViewTemplateViewModel
    {
        private readonly IChannelViewTemplateModel channelViewTemplateModel;

        public ChannelViewTemplateViewModel(IChannelViewTemplateModel channelViewTemplateModel)
        {
            this.channelViewTemplateModel = channelViewTemplateModel;
            // The drag message is copied once here, while Name reads the model on every call, so a
            // later change to the model's name shows in Name but not in DragDropMessage.
            this.DragDropMessage = this.channelViewTemplateModel.Name;
        }

        public bool IsVisible
        {
            get
            {
                return true;
            }
        }

        public string Name
        {
            get
            {
                return this.channelViewTemplateModel.Name;
            }
        }

        public string DragDropMessage { get; private set; }

        public IChannelViewTemplateModel Model
        {
            get
            {
                return this.channelViewTemplateModel;
            }
        }

        public string CantAddText
        {
            get
            {
                // Every template returns the same resource text; nothing specific to this template
                // goes into it.
                return Properties.Resources.ToolTipCantAddToCurrentSelection;
            }
        }

        public ITransferObject CreateTransferObject()
        {
            return new ChannelInfoTransferObject(this.Model);
        }
    }
}
