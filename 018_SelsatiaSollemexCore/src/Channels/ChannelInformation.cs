/*
 * Carries the descriptive values a new channel starts with; ChannelModel's constructor copies each
 * one into the model.
 */
namespace Selsatia.Sollemex.Core.Channels
{
    using Selsatia.Sollemex.Core.Channels.Interfaces;

    public class ChannelInformation : IChannelInformation
    {
        #region Constructors and Destructors

        /// <summary>
        /// Enabled and Visible default to true and the sort index to null, which makes the model's
        /// UISortIndex fall back to its entity name.
        /// </summary>
        public ChannelInformation(
            string name,
            string typeUrn,
            string logicalName,
            bool enabled = true,
            bool visible = true,
            string uiSortIndex = null)
        {
            Name = name;
            TypeUrn = typeUrn;
            LogicalName = logicalName;
            Enabled = enabled;
            Visible = visible;
            UiSortIndex = uiSortIndex;
        }

        #endregion Constructors and Destructors

        #region Public Properties

        public string Name { get; set; }

        public string TypeUrn { get; set; }

        public string LogicalName { get; set; }

        public bool Enabled { get; set; }

        public bool Visible { get; set; }

        public string UiSortIndex { get; set; }

        #endregion Public Properties
    }
}
