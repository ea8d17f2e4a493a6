using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Contracts
{
    /// <summary>
    /// Implementation of a channel
    /// </summary>
    public class ChannelModel : EntityModelBase, IChannelModel
    {
        /// <summary>
        /// initializes the channel model
        /// </summary>
        public ChannelModel(IIdObject id, IChannelInformation channelInformation, Func<IParameterSetsModel> parameterSetsCreator) : base(id)
        {
            // Copies the descriptor into the model; the descriptor is not kept, so later changes
            // to it do not reach the model.
            EntityName = channelInformation.Name;
            LogicalName = channelInformation.LogicalName;
            this.TypeUrn = channelInformation.TypeUrn;
            this.FieldType = channelInformation.FieldType;
            this.FieldHandlerName = channelInformation.FieldHandlerName;
            this.Enabled = channelInformation.Enabled;
            this.Visible = channelInformation.Visible;
            this.UiSortIndex = channelInformation.UiSortIndex;
            this.Index = channelInformation.Index;
            this.ObjectId = channelInformation.ObjectId;
            // Missing smart index and icon both default to "1".
            SmartIndex = channelInformation.SmartIndex ?? "1";
            // Both data point lists start empty and are filled by the parser, which merges into
            // these same instances.
            InputDataPoints = new DeferredEventingObservableCollection<IDataPointReferenceWithValue>();
            OutputDataPoints = new DeferredEventingObservableCollection<IDataPointReferenceWithValue>();
            this.ForeignUrnAssociationCollection = new QualifiedName[] {};
            this.Parameters = new GenericParameterModelBaseList();
            // A fresh parameter set model per channel, so channels never share parameter sets.
            this.ParameterSetsModel = parameterSetsCreator();
            IconId = channelInformation.DefaultIcon?.ToString() ?? "1";
            this.Dependencies = channelInformation.Dependencies;
            this.SlotId = channelInformation.SlotId;
        }

        /// <summary>
        /// Raw Configuration element; the parser writes it back only when it has child elements.
        /// </summary>
        public System.Xml.Linq.XElement Configuration { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="ChannelModel"/> is enabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if enabled; otherwise, <c>false</c>.
        /// </value>
        public bool Enabled
        {
            get
            {
                // Enabled, Visible, IconId, SmartIndex and LogicalName go through the base class
                // store, unlike the auto-properties.
                return this.Get<bool>("Enabled");
            }
            set
            {
                this.Set(value, "Enabled");
            }
        }

        #region IGdsObject Members

        /// <summary>
        /// Gets the input data points.
        /// </summary>
        /// <value>
        /// The input data points.
        /// </value>
        public IDeferredEventingObservableCollection<IDataPointReferenceWithValue> InputDataPoints { get; }

        /// <summary>
        /// Gets the output data points.
        /// </summary>
        /// <value>
        /// The output data points.
        /// </value>
        public IDeferredEventingObservableCollection<IDataPointReferenceWithValue> OutputDataPoints { get; }
        #endregion

        #region IChannelModel Members

       
        /// <summary>
        /// Gets the type URN.
        /// </summary>
        /// <value>The type URN.</value>
        public string TypeUrn { get; set; }
        
        /// <summary>
        /// Gets or sets the type of the field.
        /// </summary>
        /// <value>
        /// The type of the field.
        /// </value>
        public string FieldType { get; set; }
  
        /// <summary>
        /// Gets or sets the name of the field handler.
        /// </summary>
        /// <value>
        /// The name of the field handler.
        /// </value>
        public string FieldHandlerName { get; set; }

        /// <summary>
        /// Internal setter; the parser sets it only when the model is this concrete class.
        /// </summary>
        public string SlotId { get; internal set; }

        public string IconId
        {
            get
            {
                return this.Get<string>("IconId");
            }
            set
            {
                this.Set(value, "IconId");
            }
        }

        /// <summary>
        /// Reflects the position of an element within a sort order. Format "/X?([Department]/)*([Row],)*([Column],)*Index".
        /// </summary>
        public string SmartIndex
        {
            get { return this.Get<string>("SmartIndex"); }
            set { this.Set(value, "SmartIndex"); }
        }

        /// <summary>
        /// Gets or sets the UI sort index.
        /// </summary>
        /// <value>
        /// The UI sort index.
        /// </value>
        public int UiSortIndex { get; set; }

        /// <summary>
        /// Gets or sets the object identifier.
        /// </summary>
        /// <value>
        /// The object identifier.
        /// </value>
        public int ObjectId { get; set; }

        /// <summary>
        /// Gets or sets the index.
        /// </summary>
        /// <value>
        /// The index.
        /// </value>
        public int Index { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="ChannelModel"/> is visible.
        /// </summary>
        /// <value>
        ///   <c>true</c> if visible; otherwise, <c>false</c>.
        /// </value>
        public bool Visible
        {
            get
            {
                return this.Get<bool>("Visible");
            }
            set
            {
                this.Set(value, "Visible");
            }
        }

        /// <summary>
        /// Gets the dependencies.
        /// </summary>
        /// <value>
        /// The dependencies.
        /// </value>
        public IEnumerable<IParameterDependency> Dependencies { get; set; }
        
        /// <summary>
        /// Gets or sets the channel's optional logical name
        /// </summary>
        /// <value>
        /// The channel's optional logical name.
        /// </value>
        public string LogicalName
        {
            get
            {
                return this.Get<string>("LogicalName");
            }
            set
            {
                this.Set(value, "LogicalName");
            }
        }
        #endregion

        #region Implementation of IAddressingSchemePrefixable

        /// <summary>
        /// Prefix fixed for every channel model, including subclasses.
        /// </summary>
        public string AddressingSchemePrefix => "urn:gds:chn";

        /// <summary>
        /// Virtual so derived channel types can report another group; the base reports
        /// ComponentAndChannel.
        /// </summary>
        public virtual AddressingSchemePreSeparatorGroup AddressingSchemePreSeparatorGroup 
        {
            get
            {
                return AddressingSchemePreSeparatorGroup.ComponentAndChannel;
            }
        }

        #endregion

        #region IChannelModel Members

        /// <summary>
        /// Gets the parameter sets.
        /// </summary>
        /// <value>
        /// The parameter sets.
        /// </value>
        public IParameterSetsModel ParameterSetsModel { get; set; }

        /// <summary>
        /// Gets the foreign URN association collection.
        /// </summary>
        /// <value>The foreign URN association collection.</value>
        public IEnumerable<QualifiedName> ForeignUrnAssociationCollection { get; }

        /// <summary>
        /// Sets the foreign URN.
        /// </summary>
        /// <param name="urn">The URN.</param>
        public void SetForeignUrn(string urn) 
        {
        }
        #endregion

        /// <summary>
        /// Gets the parameter set parameter.
        /// </summary>
        /// <param name="parameterSetKey">The parameter set key.</param>
        /// <param name="parameterId">The parameter id.</param>
        public IParameterModel GetParameterSetParameter(string parameterSetKey, string parameterId)
        {
            // Returns null when the parameter set is missing, assuming the indexer yields null for
            // an unknown key.
            var parameterSet = this.ParameterSetsModel[parameterSetKey];
            var parameter = parameterSet?[parameterId];
            return parameter;
        }

        /// <summary>
        /// Multi-line text with blank lines around it, meant for logs.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.AppendLine();
            sb.AppendLine(base.ToString());
            sb.AppendLine($"EntityName: {EntityName}");
            sb.AppendLine($"LogicalName: {LogicalName}");
            sb.AppendLine($"URN: {TypeUrn}");
            sb.AppendLine();
            return sb.ToString();
        }

        #region Implementation of generic parameters
        /// <summary>
        /// Parameters
        /// </summary>
        public IGenericParameterModelBaseList Parameters { get; }
        #endregion
    }
}
