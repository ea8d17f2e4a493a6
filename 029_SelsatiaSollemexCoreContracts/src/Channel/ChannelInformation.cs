using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Parameter;

namespace Selsatia.Sollemex.Core.Contracts.Channel
{
    /// <summary>
    /// Information describing a channel.
    /// </summary>
    public class ChannelInformation:IChannelInformation
    {
        /// <summary>
        /// An empty channel information, filled by the channel parsers.
        /// </summary>
        public ChannelInformation()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ChannelInformation"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="typeUrn">The type URN.</param>
        /// <param name="logicalName">The logical name of the channel.</param>
        /// <param name="fieldType">The field type.</param>
        /// <param name="fieldHandlerName">The field handler name.</param>
        /// <param name="enabled">Enabled flag.</param>
        /// <param name="visible">Visible flag.</param>
        /// <param name="objectId">The object identifier.</param>
        /// <param name="index">The Index.</param>
        /// <param name="defaultIcon">The default icon.</param>
        /// <param name="dependencies">Dependencies of this channel</param>
        public ChannelInformation(string name, string typeUrn, string logicalName, string fieldType,
            string fieldHandlerName, bool enabled, bool visible, int uiSortindex = 0, int objectId = 0, int index = 0,
            int? defaultIcon = null, string smartIndex = null,
            IEnumerable<IParameterDependency> dependencies = null, string slotId = null)
        {

            // Plain data holder; every value is copied as given except the dependencies, which
            // default to an empty array so readers never see null.
            this.Name = name;
            this.TypeUrn = typeUrn;
            this.LogicalName = logicalName;
            this.FieldType = fieldType;
            this.FieldHandlerName = fieldHandlerName;
            this.Enabled = enabled;
            this.Visible = visible;
            this.UiSortIndex = uiSortindex;
            this.ObjectId = objectId;
            this.Index = index;
            this.SmartIndex = smartIndex;
            this.DefaultIcon = defaultIcon;
            // An empty array instead of null lets callers enumerate Dependencies without a null
            // check.
            this.Dependencies = dependencies ?? new IParameterDependency[0];
            this.SlotId = slotId;
        }

        #region IChannelInformation Members

        /// <summary>
        /// Gets the name of the channel.
        /// </summary>
        /// <value>
        /// The name of the channel.
        /// </value>
        public string Name { get; set; }

        /// <summary>
        /// Gets the type URN.
        /// </summary>
        /// <value>
        /// The type URN.
        /// </value>
        public string TypeUrn { get; set; }

        /// <summary>
        /// Gets the name of the logical.
        /// </summary>
        /// <value>
        /// The name of the logical.
        /// </value>
        public string LogicalName { get; set; }

        /// <summary>
        /// Gets a value indicating whether this <see cref="ChannelInformation"/> is enabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if enabled; otherwise, <c>false</c>.
        /// </value>
        public bool Enabled { get; set; }

        /// <summary>
        /// Gets a value indicating whether this <see cref="ChannelInformation"/> is visible.
        /// </summary>
        /// <value>
        ///   <c>true</c> if visible; otherwise, <c>false</c>.
        /// </value>
        public bool Visible { get; set; }

        /// <summary>
        /// Gets or sets the UI sort index.
        /// </summary>
        /// <value>
        /// The UI sort index.
        /// </value>
        public int UiSortIndex { get; set; }

        /// <summary>
        /// Gets the object identifier.
        /// </summary>
        /// <value>
        /// The object identifier.
        /// </value>
        public int ObjectId { get; set; }

        /// <summary>
        /// Gets the index.
        /// </summary>
        /// <value>
        /// The index.
        /// </value>
        public int Index { get; set; }

        /// <summary>
        /// Passed through to the channel model and written to the FieldType node when serialized.
        /// </summary>
        public string FieldType { get; set; }

        /// <summary>
        /// Passed through to the channel model and written to the FieldHandlerName node.
        /// </summary>
        public string FieldHandlerName { get; set; }

        /// <summary>
        /// Null here makes the channel model fall back to "1".
        /// </summary>
        public string SmartIndex { get; set; }

        /// <summary>
        /// Null here makes the channel model fall back to icon id "1"; otherwise the number becomes
        /// its string form, so 7 becomes "7".
        /// </summary>
        public int? DefaultIcon { get; set; }

        /// <summary>
        /// Never null after construction through the constructor, though the setter accepts null.
        /// </summary>
        public IEnumerable<IParameterDependency> Dependencies { get; set; }

        /// <summary>
        /// Copied to the model, whose setter is internal, so outside this assembly only this path
        /// or the parser sets it.
        /// </summary>
        public string SlotId { get; set; }

        #endregion
    }
  
}
