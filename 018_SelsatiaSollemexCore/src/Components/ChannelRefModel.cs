/*
 * Holds one channel reference as an entity model. LogicalName, Enabled, Visible, SmartIndex and
 * IconId are stored through the base class's Get/Set, while TypeUrn, UiSortIndex, ReferenceUrn,
 * Dependencies and ParameterSetsModel are plain auto-properties. Parameters and
 * ForeignUrnAssociationCollection are created once in the constructor and have no setters.
 * GetParameterSetParameter resolves a parameter by walking ParameterSetsModel, first by set key
 * and then by parameter id.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing;
using Selsatia.Sollemex.Universal.Attributes;
using Selsatia.Sollemex.Universal.Types;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Components
{
    public class ChannelRefModel : EntityModelBase, IChannelRefModel
    {
        /// <summary>
        /// Parameters is get-only, so the list created here is the one callers fill;
        /// ChannelRefModelFactory adds parameters to it after construction.
        /// </summary>
        public ChannelRefModel( IIdObject idObject ) : base( idObject )
        {
            // With no setter, this collection stays the empty array assigned here.
            this.ForeignUrnAssociationCollection = new QualifiedName[0];
            this.Parameters = new GenericParameterModelBaseList();
        }

        [JsonSerializable]
        public string LogicalName
        {
            get => Get<string>();
            set => Set( value );
        }

        /// <summary>
        /// The prefix and separator group are fixed values shared by every instance rather than
        /// per-object data.
        /// </summary>
        public string AddressingSchemePrefix => "urn:gds:chr";

        public AddressingSchemePreSeparatorGroup AddressingSchemePreSeparatorGroup => AddressingSchemePreSeparatorGroup.ComponentAndChannel;

        public IEnumerable<QualifiedName> ForeignUrnAssociationCollection { get; }

        [JsonSerializable]
        public string TypeUrn { get; set; }

        [JsonSerializable]
        public bool Enabled
        {
            get => Get<bool>();
            set => Set( value );
        }

        [JsonSerializable]
        public bool Visible
        {
            get => Get<bool>();
            set => Set( value );
        }

        [JsonSerializable]
        public int UiSortIndex { get; set;  }

        [JsonSerializable]
        public string SmartIndex
        {
            get => Get<string>();
            set => Set( value );
        }

        [JsonSerializable]
        public string IconId
        {
            get => Get<string>();
            set => Set( value );
        }

        public IGenericParameterModelBaseList Parameters { get; }

        [JsonSerializable] public string ReferenceUrn { get; set; }

        [JsonSerializable]
        public IEnumerable<IParameterDependency> Dependencies { get; set; }

        [JsonSerializable]
        public IParameterSetsModel ParameterSetsModel { get; set; }

        public void SetForeignUrn(string urn)
        {

        }

        public IParameterModel GetParameterSetParameter( string parameterSetKey, string parameterId )
        {
            // ParameterSetsModel stays null until it is assigned, as ChannelRefModelFactory.Create
            // does, and this line dereferences it directly; if the set indexer returns null, the
            // ?. yields null without looking up the parameter id.
            return this.ParameterSetsModel[ parameterSetKey ]?[ parameterId ];
        }
    }
}
