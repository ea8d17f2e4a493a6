/*
 * Presents an IFunctionModel through an association wrapper. Every property getter and setter and
 * every method reads or writes the wrapped AssociatedModel, so the wrapper keeps no function data
 * of its own. The constructor watches four properties of the wrapped model: LogicalName,
 * AssignmentSelection, IconId and FullName. Each change handler raises PropertyChanged for the
 * same-named property on the wrapper, so bindings on the wrapper refresh. This class does not
 * observe changes to any other forwarded property, so it raises no notification for them.
 */
using System.Linq.Expressions;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.AssociationsModels;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Universal.Helper;

namespace Selsatia.Sollemex.Modules.Visualization.Models.Functions
{
    public class FunctionAssociationModel : AssociationModelBase<IFunctionModel>, IFunctionModel
    {
        /// <summary>
        /// The association id and the wrapped model go to the base class, which exposes the model
        /// as AssociatedModel. The observers below read AssociatedModel, so they must run after the
        /// base constructor.
        /// </summary>
        public FunctionAssociationModel(IIdObject associationId, IFunctionModel model)
            : base(associationId, model)
        {
            // Each observer is registered with this wrapper. When the watched property changes, it
            // calls its handler with an IFunctionModel, and the handler re-raises the change under
            // the wrapper's own property name.
            PropertyObserverFactory.CreateStatic(AssociatedModel, () => AssociatedModel.LogicalName, OnLogicalNameChanged).Register(this);
            PropertyObserverFactory.CreateStatic(AssociatedModel, () => AssociatedModel.AssignmentSelection, OnAssignmentSelectionChanged).Register(this);
            PropertyObserverFactory.CreateStatic(AssociatedModel, () => AssociatedModel.IconId, OnIconIdChanged).Register(this);
            PropertyObserverFactory.CreateStatic(AssociatedModel, () => AssociatedModel.FullName, OnFullNameChanged).Register(this);
        }

        /// <summary>
        /// Setting LogicalName writes to the wrapped model. Any PropertyChanged on the wrapper for
        /// it comes only through the constructor's observer, when the wrapped model reports the
        /// change.
        /// </summary>
        public string LogicalName
        {
            get
            {
                return AssociatedModel.LogicalName;
            }

            set
            {
                AssociatedModel.LogicalName = value;
            }
        }

        /// <summary>
        /// This property is read-only on both sides, so the wrapper only reports the prefix the
        /// wrapped model returns.
        /// </summary>
        public string AddressingSchemePrefix
        {
            get
            {
                return AssociatedModel.AddressingSchemePrefix;
            }
        }

        public AddressingSchemePreSeparatorGroup AddressingSchemePreSeparatorGroup
        {
            get
            {
                return AssociatedModel.AddressingSchemePreSeparatorGroup;
            }
        }

        public System.Collections.Generic.IEnumerable<Universal.Types.QualifiedName> ForeignUrnAssociationCollection
        {
            get
            {
                return AssociatedModel.ForeignUrnAssociationCollection;
            }
        }

        /// <summary>
        /// Urn forwards both ways but is not observed, as are ChannelTypeId, ChannelTypeUrn,
        /// ChannelUrn, AssignmentType, UserRestricted and SupportsTimer. Setting any of them raises
        /// no PropertyChanged on this wrapper.
        /// </summary>
        public string Urn
        {
            get
            {
                return AssociatedModel.Urn;
            }

            set
            {
                AssociatedModel.Urn = value;
            }
        }

        public string ChannelTypeId
        {
            get
            {
                return AssociatedModel.ChannelTypeId;
            }

            set
            {
                AssociatedModel.ChannelTypeId = value;
            }
        }

        public string ChannelTypeUrn
        {
            get
            {
                return AssociatedModel.ChannelTypeUrn;
            }

            set
            {
                AssociatedModel.ChannelTypeUrn = value;
            }
        }

        public string ChannelUrn
        {
            get
            {
                return AssociatedModel.ChannelUrn;
            }

            set
            {
                AssociatedModel.ChannelUrn = value;
            }
        }

        public DataAssignmentType AssignmentType
        {
            get
            {
                return AssociatedModel.AssignmentType;
            }

            set
            {
                AssociatedModel.AssignmentType = value;
            }
        }

        public bool UserRestricted
        {
            get
            {
                return AssociatedModel.UserRestricted;
            }

            set
            {
                AssociatedModel.UserRestricted = value;
            }
        }

        /// <summary>
        /// AssignmentSelection is one of the four observed properties. A change made here, or
        /// directly on the wrapped model, reaches the wrapper's listeners through
        /// OnAssignmentSelectionChanged once the wrapped model reports it.
        /// </summary>
        public DataAssignmentSelection AssignmentSelection
        {
            get
            {
                return AssociatedModel.AssignmentSelection;
            }

            set
            {
                AssociatedModel.AssignmentSelection = value;
            }
        }

        public bool SupportsTimer
        {
            get
            {
                return AssociatedModel.SupportsTimer;
            }

            set
            {
                AssociatedModel.SupportsTimer = value;
            }
        }

        public string IconId
        {
            get
            {
                return AssociatedModel.IconId;
            }

            set
            {
                AssociatedModel.IconId = value;
            }
        }

        /// <summary>
        /// The getter returns the wrapped model's own list object, so edits made through it change
        /// the wrapped model's parameters.
        /// </summary>
        public IGenericParameterModelBaseList Parameters
        {
            get
            {
                return AssociatedModel.Parameters;
            }
        }

        public string FullName
        {
            get
            {
                return AssociatedModel.FullName;
            }

            set
            {
                AssociatedModel.FullName = value;
            }
        }

        public string DefaultIcon
        {
            get
            {
                return AssociatedModel.DefaultIcon;
            }
        }

        /// <summary>
        /// Replacing the parameter sets here replaces them on the wrapped model, and
        /// GetParameterSetParameter then searches the new sets.
        /// </summary>
        public IParameterSetsModel ParameterSetsModel
        {
            get
            {
                return AssociatedModel.ParameterSetsModel;
            }

            set
            {
                AssociatedModel.ParameterSetsModel = value;
            }
        }

        public void SetDefaultIcon(string value)
        {
            AssociatedModel.SetDefaultIcon(value);
        }

        /// <summary>
        /// The call is passed on unchanged. When the wrapped model is a FunctionModel, it stores
        /// the URN as ChannelUrn, which is not observed here.
        /// </summary>
        public void SetForeignUrn(string urn)
        {
            AssociatedModel.SetForeignUrn(urn);
        }

        public IParameterModel GetParameterSetParameter(string parameterSetKey, string parameterId)
        {
            return AssociatedModel.GetParameterSetParameter(parameterSetKey, parameterId);
        }

        /// <summary>
        /// The model argument is unused. The handler only raises the notification, and the
        /// wrapper's getter then reads the current value from the wrapped model.
        /// </summary>
        private void OnLogicalNameChanged(IFunctionModel model)
        {
            OnPropertyChanged(() => LogicalName);
        }
        private void OnAssignmentSelectionChanged(IFunctionModel model)
        {
            OnPropertyChanged(() => AssignmentSelection);
        }
        private void OnIconIdChanged(IFunctionModel model)
        {
            OnPropertyChanged(() => IconId);
        }
        private void OnFullNameChanged(IFunctionModel model)
        {
            OnPropertyChanged(() => FullName);
        }
    }
}
