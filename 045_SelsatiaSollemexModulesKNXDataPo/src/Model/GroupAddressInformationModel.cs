namespace Selsatia.Sollemex.Modules.KNXDataPoint.Model
{
    using System.Text.RegularExpressions;

    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts.DataPoints;
    using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;

    /// <summary>
    /// This class provides address information for group addresses.
    /// </summary>
    public class GroupAddressInformationModel : EntityModelBase, IGroupAddressInformationModel
    {
        /// <summary>
        /// Parses text like "1/2/3 Kitchen light" into first=1, second=2, third=3, rest="Kitchen
        /// light". Second, third and rest are optional, so "5" alone matches with only first set.
        /// Separators may be '.', ',', ' ' or '/'.
        /// </summary>
        private const string GroupAddressRegexPattern = @"^(?<first>\d+)([., /]((?<second>\d+)([., /]((?<third>\d+))?)?)?)?(\s+(?<rest>.*))?$";

        /// <summary>
        /// The internal object size.
        /// </summary>
        private string objectSize;

        /// <summary>
        /// The data point type id.
        /// </summary>
        private string dataPointTypeId;

        /// <summary>
        /// Compiled regular expression for parsing group addresses.
        /// </summary>
        /// <remarks>Naming of named capture groups are the same used for format/build function.</remarks>
        /// <remarks>WARNING!!! There is an IgnorePatternWhitespace option used!!!</remarks>
        public static readonly Regex GroupAddressRegex = new Regex(
            GroupAddressRegexPattern,
            RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace);

        /// <summary>
        /// Initializes a new instance of the <see cref="GroupAddressInformationModel"/> class.
        /// </summary>
        /// <param name="idObject">The id object.</param>
        public GroupAddressInformationModel(IIdObject idObject)
              : base(idObject)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GroupAddressInformationModel"/> class.
        /// </summary>
        /// <param name="id">The id to use.</param>
        /// <param name="name">The group address name.</param>
        /// <param name="value">The group address value.</param>
        /// <param name="size">The group address size.</param>
        /// <param name="knxDataPointTypeId">The knx data point type id.</param>
        /// <param name="description">The description.</param>
        public GroupAddressInformationModel(IIdObject id, string name, ushort value, string size, string knxDataPointTypeId, string description) : this(id)
        {
            // DataPointTypeId is set first because the ObjectSize getter depends on it.
            this.DataPointTypeId = knxDataPointTypeId;
            this.EntityName = name;
            this.Value = value;
            this.Description = description;
            this.ObjectSize = size;
            // A freshly built entry always counts as present in its source.
            this.IsRemovedFromOriginalSource = false;
        }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        public ushort Value { get; set; }

        /// <summary>
        /// Gets or sets Description.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the string type definition.
        /// </summary>
        public string DataPointTypeId
        {
            get
            {
                return this.dataPointTypeId;
            }

            set
            {
                // Null is stored as is; only non-null values are checked for the type 14 marker.
                if (value != null)
                {
                    // Any id containing "DTP-14" or "DPST-14" is stored as empty, which also makes
                    // ObjectSize read as empty.
                    if (value.Contains("DTP-14") || value.Contains("DPST-14"))
                    {
                        this.dataPointTypeId = string.Empty;
                        return;
                    }
                }

                this.dataPointTypeId = value;
            }
        }

        /// <summary>
        /// Gets or sets size.
        /// </summary>
        public string ObjectSize
        {
            get
            {
                // With no data point type (null or empty), the size is hidden even if one was set;
                // the stored value is kept and shows again once a type is set.
                if (string.IsNullOrEmpty(DataPointTypeId))
                {
                    return string.Empty;
                }

                return this.objectSize;
            }

            set
            {
                this.objectSize = value;
            }
        }

        /// <summary>
        /// Gets or sets sets or gets if it is removed form the old project.
        /// </summary>
        public bool IsRemovedFromOriginalSource { get; set; }
    }
}
