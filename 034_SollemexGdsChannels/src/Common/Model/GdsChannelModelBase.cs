using System;
using Selsatia.Sollemex.ConfigurationServiceClient.Model;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;

namespace Sollemex.GdsChannels.Common.Model
{
    /// <summary>
    ///     Base class for GdsChannel Models
    /// </summary>
    public class GdsChannelModelBase : EntityModelBase, IGdsChannelModelBase
    {
        private string name;
        private string channelIdentifier;

        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="GdsChannelModelBase" /> class.
        /// </summary>
        /// <param name="idObject">The identifier object.</param>
        protected GdsChannelModelBase(IIdObject idObject)
            : base(idObject)
        {
            // New entities start enabled; the loading constructor leaves Enabled false unless it
            // is set afterwards.
            Enabled = true;
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="GdsChannelModelBase" /> class.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="uri">The project part URI of this element.</param>
        /// <param name="author">The author.</param>
        /// <param name="created">The creation date.</param>
        /// <param name="lastModified">The last modified date.</param>
        protected GdsChannelModelBase(string id, Uri uri, string author, DateTime created, DateTime lastModified)
            : base(id, uri, author, created, lastModified)
        {
        }

        #endregion constructors

        #region Properties

        /// <summary>
        ///     The name of the GdsChannel
        /// </summary>
        public string Name
        {
            get { return name; }
            set
            {
                // Equal values return early so no change notification is raised for no change.
                if (name == value)
                {
                    return;
                }

                name = value;
                RaisePropertyChanged(() => Name);
            }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether this GdsChannel is enabled.
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        ///     The channel identifier
        /// </summary>
        public string ChannelIdentifier
        {
            get { return channelIdentifier; }
            set
            {
                // Same early return as Name, so bindings are not refreshed needlessly.
                if (channelIdentifier == value)
                {
                    return;
                }

                channelIdentifier = value;
                RaisePropertyChanged(() => ChannelIdentifier);
            }
        }

        /// <summary>
        ///     Gets or sets the device id.
        /// </summary>
        /// <value>
        ///     The device id.
        /// </value>
        public string DeviceId { get; set; }

        #endregion Properties

        /// <summary>
        ///     Deletes an unused data point from this model.
        /// </summary>
        /// <param name="dataPoint">The data point.</param>
        public virtual void DeleteDataPoint(IDataPointModel dataPoint)
        {
        }
    }
}
