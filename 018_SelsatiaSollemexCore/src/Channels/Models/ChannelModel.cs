/*
 * Holds one channel's editable state, seeded from an IChannelInformation. Its data point lists and
 * parameter set start empty and non-null, and UISortIndex falls back to the entity name when no
 * sort index is stored.
 */
namespace Selsatia.Sollemex.Core.Channels.Models
{
    using System.Collections.Generic;
    using System.Text;
    using System.Xml.Linq;

    using Selsatia.Sollemex.ConfigurationServiceClient.Model;
    using Selsatia.Sollemex.Core.Channels.Interfaces;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Universal.Interfaces;

    public class ChannelModel : EntityModelBase, IChannelModel
    {
        #region Fields

        /// <summary>
        /// Backing value for UISortIndex, kept apart from the property so that an unset index can
        /// fall back to EntityName.
        /// </summary>
        private string uiSortIndex;

        #endregion Fields

        #region Constructors and Destructors

        public ChannelModel(IIdObject id, IChannelInformation channelInformation)
            : base(id)
        {
            this.EntityName = channelInformation.Name;
            this.LogicalName = channelInformation.LogicalName;
            this.TypeUrn = channelInformation.TypeUrn;
            this.Enabled = channelInformation.Enabled;
            this.Visible = channelInformation.Visible;
            // The field is set directly, so the getter's fallback stays in effect when the
            // information carries no sort index.
            this.uiSortIndex = channelInformation.UiSortIndex;
            this.InputDataPoints = new List<DataPointValue>();
            this.OutputDataPoints = new List<DataPointValue>();
            this.ParameterSet = new Dictionary<string, IDictionary<string, string>>();
        }

        #endregion Constructors and Destructors

        #region Public Properties

        public XElement Configuration { get; set; }

        public bool Enabled { get; set; }

        /// <summary>
        /// The list itself cannot be replaced from outside; callers change its contents, as
        /// ChannelModelParser does with Clear and Add.
        /// </summary>
        public IList<DataPointValue> InputDataPoints { get; private set; }

        public string LogicalName { get; set; }

        public IList<DataPointValue> OutputDataPoints { get; private set; }

        public string TypeUrn { get; set; }

        public string UISortIndex
        {
            get
            {
                // A null or empty stored index gives EntityName: with an empty index and
                // EntityName "Hall", the result is "Hall".
                return string.IsNullOrEmpty(this.uiSortIndex) ? this.EntityName : this.uiSortIndex;
            }

            set
            {
                this.uiSortIndex = value;
            }
        }

        public bool Visible { get; set; }

        #endregion Public Properties

        #region Properties

        public IDictionary<string, IDictionary<string, string>> ParameterSet { get; set; }

        #endregion Properties

        #region Public Methods and Operators

        /// <summary>
        /// Debug text: a blank line, the base description, then name, logical name and URN each on
        /// its own line, then a trailing blank line.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();

            sb.AppendLine();
            sb.AppendLine(base.ToString());
            sb.AppendLine(string.Format("EntityName: {0}", this.EntityName));
            sb.AppendLine(string.Format("LogicalName: {0}", this.LogicalName));
            sb.AppendLine(string.Format("URN: {0}", this.TypeUrn));
            sb.AppendLine();
            return sb.ToString();
        }

        #endregion Public Methods and Operators
    }
}
