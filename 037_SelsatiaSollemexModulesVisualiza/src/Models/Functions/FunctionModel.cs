/*
 * Holds a function's configuration. LogicalName, FullName, IconId, SmartIndex and
 * AssignmentSelection live in the base class's Get/Set property store, while URNs, channel type,
 * assignment type and flags are plain auto-properties. The addressing prefix and separator group
 * are constants, so every instance reports the same channel-view addressing. The constructor
 * creates the parameter list and parameter sets, and GetParameterSetParameter looks a parameter up
 * by set key and then by parameter id.
 */
using System;
using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Parameter;

namespace Selsatia.Sollemex.Modules.Visualization.Models.Functions
{
    public class FunctionModel : EntityModelBase, IFunctionModel
    {
        public FunctionModel(
            IIdObject idObject,
            Func<IParameterSetsModel> parameterSetsCreator)
            : base(idObject)
        {
            // Every function is linked to the single ChannelViews qualified name; the
            // collection is fixed at construction.
            ForeignUrnAssociationCollection = new Universal.Types.QualifiedName[] { Universal.Types.QualifiedName.ChannelViews };
            Parameters = new GenericParameterModelBaseList(null);
            // The factory runs once per instance, and the setter can replace its result later.
            // GetParameterSetParameter needs a non-null value here, or its lookup throws
            // NullReferenceException.
            ParameterSetsModel = parameterSetsCreator();
        }

        /// <summary>
        /// SmartIndex goes through the base Get/Set, as do LogicalName, AssignmentSelection,
        /// FullName and IconId. The auto-properties below bypass that store.
        /// </summary>
        public string SmartIndex
        {
            get
            {
                return Get<string>();
            }

            set
            {
                Set(value);
            }
        }

        public string LogicalName
        {
            get
            {
                return Get<string>();
            }

            set
            {
                Set(value);
            }
        }

        public string AddressingSchemePrefix
        {
            get
            {
                return "urn:gds:chv";
            }
        }

        public AddressingSchemePreSeparatorGroup AddressingSchemePreSeparatorGroup
        {
            get
            {
                return AddressingSchemePreSeparatorGroup.ChannelView;
            }
        }

        public System.Collections.Generic.IEnumerable<Universal.Types.QualifiedName> ForeignUrnAssociationCollection
        {
            get;
        }

        public string Urn { get; set; }

        public string ChannelTypeId { get; set; }

        public string ChannelTypeUrn { get; set; }

        public string ChannelUrn { get; set; }

        public DataAssignmentType AssignmentType { get; set; }

        public bool UserRestricted { get; set; }

        public DataAssignmentSelection AssignmentSelection
        {
            get
            {
                return Get<DataAssignmentSelection>();
            }

            set
            {
                Set(value);
            }
        }

        public bool SupportsTimer { get; set; }

        /// <summary>
        /// Only code in this assembly can assign DefaultIcon directly. SetDefaultIcon is the public
        /// route, and it simply overwrites the value.
        /// </summary>
        public string DefaultIcon { get; internal set; }

        public IGenericParameterModelBaseList Parameters
        {
            get;
        }

        public string FullName
        {
            get
            {
                return Get<string>();
            }

            set
            {
                Set(value);
            }
        }

        public string IconId
        {
            get
            {
                return Get<string>();
            }

            set
            {
                Set(value);
            }
        }

        public IParameterSetsModel ParameterSetsModel { get; set; }

        /// <summary>
        /// A foreign URN is stored as ChannelUrn, and Urn is left unchanged.
        /// </summary>
        public void SetForeignUrn(string urn)
        {
            ChannelUrn = urn;
        }

        public void SetDefaultIcon(string value)
        {
            DefaultIcon = value;
        }

        /// <summary>
        /// The lookup has two steps: first the set by key, then the parameter by id. If the set
        /// lookup yields null, the ?. operator stops there and the method returns null instead of
        /// indexing into it.
        /// </summary>
        public IParameterModel GetParameterSetParameter(string parameterSetKey, string parameterId)
        {
            return ParameterSetsModel[parameterSetKey]?[parameterId];
        }
    }
}
