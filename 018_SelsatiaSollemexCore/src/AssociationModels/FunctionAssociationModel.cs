/*
 * Wraps an IFunctionModel so it can serve as an association while still presenting itself as an
 * IFunctionModel. Each interface member forwards straight to the wrapped AssociatedModel, so reads
 * and writes through the wrapper land on the wrapped object, and these members keep no values of
 * their own. The constructor attaches observers to four wrapped properties: LogicalName,
 * AssignmentSelection, IconId and FullName. Their handlers re-raise each change under the
 * wrapper's own property name. This class does not re-announce changes to any other wrapped
 * property.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.AssociationsModels;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Types;

using Newtonsoft.Json;

namespace Selsatia.Sollemex.Core.AssociationModels
{
    public class FunctionAssociationModel : AssociationModelBase<IFunctionModel>, IFunctionModel
    {
        public FunctionAssociationModel(IIdObject associationId, IFunctionModel model)
            : base(associationId, model)
        {
            // Each observer watches one property of the model as it stands at construction and
            // calls the matching On...Changed handler below, which raises PropertyChanged on this
            // wrapper; re-announcing another property needs both a new observer here and a new
            // handler.
            PropertyObserverFactory.CreateStatic(AssociatedModel, () => AssociatedModel.LogicalName, OnLogicalNameChanged, false).Register(this);
            PropertyObserverFactory.CreateStatic(AssociatedModel, () => AssociatedModel.AssignmentSelection, OnAssignmentSelectionChanged, false).Register(this);
            PropertyObserverFactory.CreateStatic(AssociatedModel, () => AssociatedModel.IconId, OnIconIdChanged, false).Register(this);
            PropertyObserverFactory.CreateStatic(AssociatedModel, () => AssociatedModel.FullName, OnFullNameChanged, false).Register(this);
        }

        [DataMember, JsonProperty]
        public string LogicalName
        {
            get => AssociatedModel.LogicalName;
            // Writes go to the wrapped model. The wrapper's PropertyChanged for LogicalName then
            // comes from the observer set up in the constructor, not from this setter.
            set => AssociatedModel.LogicalName = value;
        }

        [DataMember, JsonProperty]
        public string AddressingSchemePrefix => AssociatedModel.AddressingSchemePrefix;

        [DataMember, JsonProperty]
        public AddressingSchemePreSeparatorGroup AddressingSchemePreSeparatorGroup => AssociatedModel.AddressingSchemePreSeparatorGroup;

        [DataMember, JsonProperty]
        public IEnumerable<QualifiedName> ForeignUrnAssociationCollection => AssociatedModel.ForeignUrnAssociationCollection;

        [DataMember, JsonProperty]
        public string ChannelTypeUrn
        {
            get => AssociatedModel.ChannelTypeUrn;
            set => AssociatedModel.ChannelTypeUrn = value;
        }

        [DataMember, JsonProperty]
        public string ChannelTypeId
        {
            get => AssociatedModel.ChannelTypeId;
            set => AssociatedModel.ChannelTypeId = value;
        }

        public IParameterSetsModel ParameterSetsModel
        {
            get => AssociatedModel.ParameterSetsModel;
            set => AssociatedModel.ParameterSetsModel = value;
        }

        public IParameterModel GetParameterSetParameter(string parameterSetKey, string parameterId) => AssociatedModel.GetParameterSetParameter(parameterSetKey, parameterId);

        [DataMember, JsonProperty]
        public string ChannelUrn
        {
            get => AssociatedModel.ChannelUrn;
            set => AssociatedModel.ChannelUrn = value;
        }

        [DataMember, JsonProperty]
        public string Urn
        {
            get => AssociatedModel.Urn;
            set => AssociatedModel.Urn = value;
        }

        [DataMember, JsonProperty]
        public DataAssignmentType AssignmentType
        {
            get => AssociatedModel.AssignmentType;
            set => AssociatedModel.AssignmentType = value;
        }

        [DataMember, JsonProperty]
        public bool UserRestricted
        {
            get => AssociatedModel.UserRestricted;
            set => AssociatedModel.UserRestricted = value;
        }

        [DataMember, JsonProperty]
        public DataAssignmentSelection AssignmentSelection
        {
            get => AssociatedModel.AssignmentSelection;
            set => AssociatedModel.AssignmentSelection = value;
        }

        [DataMember, JsonProperty]
        public bool SupportsTimer
        {
            get => AssociatedModel.SupportsTimer;
            set => AssociatedModel.SupportsTimer = value;
        }

        [DataMember, JsonProperty]
        public string IconId
        {
            get => AssociatedModel.IconId;
            set => AssociatedModel.IconId = value;
        }

        [DataMember, JsonProperty]
        public IGenericParameterModelBaseList Parameters => AssociatedModel.Parameters;

        [DataMember, JsonProperty]
        public string FullName
        {
            get => AssociatedModel.FullName;
            set => AssociatedModel.FullName = value;
        }

        [DataMember, JsonProperty]
        public string DefaultIcon => AssociatedModel.DefaultIcon;

        [DataMember, JsonProperty]
        public IParameterSets ParameterSets
        {
            // The wrapped model need not implement IParameterSetsHost. When it does not, the
            // getter yields null and the setter drops the value without error.
            get => (AssociatedModel as IParameterSetsHost)?.ParameterSets;
            set { if (AssociatedModel is IParameterSetsHost host) host.ParameterSets = value; }
        }

        public void SetDefaultIcon(string value) => AssociatedModel.SetDefaultIcon(value);

        public void SetForeignUrn(string urn) => AssociatedModel.SetForeignUrn(urn);

        /// <summary>
        /// The model argument is ignored; the handler only re-raises the change under the wrapper's
        /// LogicalName so listeners of the wrapper see it. The three handlers below follow the same
        /// pattern.
        /// </summary>
        private void OnLogicalNameChanged(IFunctionModel model) => OnPropertyChanged(() => LogicalName);

        private void OnAssignmentSelectionChanged(IFunctionModel model) => OnPropertyChanged(() => AssignmentSelection);

        private void OnIconIdChanged(IFunctionModel model) => OnPropertyChanged(() => IconId);

        private void OnFullNameChanged(IFunctionModel model) => OnPropertyChanged(() => FullName);
    }
}
