/*
 * Carries a channel view template model for drag and drop and keeps the channel name in its own
 * field. Only that name is written during serialization.
 */
using System;
using System.Runtime.Serialization;
using Selsatia.Sollemex.Core.Contracts.Channel;

namespace Selsatia.Sollemex.Core.DragDropTransferObjects
{
    [Serializable]
    public class ChannelInfoTransferObject : IChannelTransferObject
    {
        private IChannelViewTemplateModel channelViewInfo;

        private string name;

        public ChannelInfoTransferObject(IChannelViewTemplateModel channelViewTemplateModel)
        {
            channelViewInfo = channelViewTemplateModel;
            // The name is copied once here, so later renames of the model are not reflected in
            // Name.
            name = channelViewInfo.Name;
        }

        /// <summary>
        /// Only the name is restored; Model is null on a deserialized instance because
        /// GetObjectData writes nothing but "Name".
        /// </summary>
        protected ChannelInfoTransferObject(SerializationInfo info, StreamingContext context)
        {
            name = info.GetString("Name");
        }

        public IChannelViewTemplateModel Model
        {
            get
            {
                return channelViewInfo;
            }
        }

        public string Name
        {
            get
            {
                return name;
            }
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Name", Name);
        }
    }
}
