/*
 * Exposes a component model under an association id by forwarding every member to the wrapped
 * AssociatedModel and re-raising its change notifications on the wrapper. The constructor
 * registers observers on nine properties of the wrapped model. When one of them changes, the
 * wrapper raises the event for its own property of the same name, so bindings to the wrapper stay
 * current. Setters and the two methods write straight through to the wrapped model. The wrapper
 * keeps no copies of these values, so every read returns the wrapped model's current state.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.AssociationsModels;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.AssociationModels
{
	/// <summary>
	/// It both derives from the association base typed to IComponentModel and implements
	/// IComponentModel itself, so it can be passed wherever a plain component is expected.
	/// </summary>
	public class ComponentAssociationModel : AssociationModelBase<IComponentModel>, IComponentModel
	{
		/// <summary>
		/// Each registration pairs one wrapped property with the wrapper property of the same name.
		/// The changed value is ignored and only the name is raised. A forwarded property that
		/// should notify needs its own registration here.
		/// </summary>
		public ComponentAssociationModel( IIdObject associationId, IComponentModel model) : base( associationId, model)
		{
            PropertyObserverFactory.CreateStatic(AssociatedModel, () => AssociatedModel.LogicalName, ignore =>
            {
                OnPropertyChanged(() => LogicalName);
            }, false).Register(this);

            PropertyObserverFactory.CreateStatic(AssociatedModel, () => AssociatedModel.AddressingSchemePrefix, ignore =>
            {
                OnPropertyChanged(() => AddressingSchemePrefix);
            }, false).Register(this);

            PropertyObserverFactory.CreateStatic(AssociatedModel, () => AssociatedModel.AddressingSchemePreSeparatorGroup, ignore =>
            {
                OnPropertyChanged(() => AddressingSchemePreSeparatorGroup);
            }, false).Register(this);

            PropertyObserverFactory.CreateStatic(AssociatedModel, () => AssociatedModel.ForeignUrnAssociationCollection, ignore =>
            {
                OnPropertyChanged(() => ForeignUrnAssociationCollection);
            }, false).Register(this);

            PropertyObserverFactory.CreateStatic(AssociatedModel, () => AssociatedModel.IconId, ignore =>
            {
                OnPropertyChanged(() => IconId);
            }, false).Register(this);

            PropertyObserverFactory.CreateStatic(AssociatedModel, () => AssociatedModel.Parameters, ignore =>
            {
                OnPropertyChanged(() => Parameters);
            }, false).Register(this);

            PropertyObserverFactory.CreateStatic(AssociatedModel, () => AssociatedModel.SystemType, ignore =>
            {
                OnPropertyChanged(() => SystemType);
            }, false).Register(this);

            PropertyObserverFactory.CreateStatic(AssociatedModel, () => AssociatedModel.TypeUrn, ignore =>
            {
                OnPropertyChanged(() => TypeUrn);
            }, false).Register(this);

            PropertyObserverFactory.CreateStatic(AssociatedModel, () => AssociatedModel.InstallerNotes, ignore =>
            {
                OnPropertyChanged(() => InstallerNotes);
            }, false).Register(this);
        }

        /// <summary>
        /// AddressingSchemePrefix, AddressingSchemePreSeparatorGroup,
        /// ForeignUrnAssociationCollection and Parameters have no setter on the wrapper. Their
        /// values change only on the wrapped model, and the observers relay those changes.
        /// </summary>
        public string AddressingSchemePrefix
        {
            get { return AssociatedModel.AddressingSchemePrefix; }
        }

        /// <summary>
        /// SlotDefinitions is forwarded both ways but has no observer in the constructor. A change
        /// made directly on the wrapped model therefore raises nothing on the wrapper.
        /// </summary>
        public ISlotDefinitionsModel SlotDefinitions
        {
            get { return AssociatedModel.SlotDefinitions; }
            set { AssociatedModel.SlotDefinitions = value; }
        }

        public AddressingSchemePreSeparatorGroup AddressingSchemePreSeparatorGroup
        {
            get { return AssociatedModel.AddressingSchemePreSeparatorGroup; }
        }

        public IEnumerable<QualifiedName> ForeignUrnAssociationCollection
        {
            get { return AssociatedModel.ForeignUrnAssociationCollection; }
        }

        public IGenericParameterModelBaseList Parameters
        {
            get { return AssociatedModel.Parameters; }
        }

        /// <summary>
        /// LogicalName, IconId, SystemType and TypeUrn write through to the wrapped model. The
        /// wrapper's own event comes from the constructor's observer, not from this setter.
        /// </summary>
        public string LogicalName
        {
            get { return AssociatedModel.LogicalName; }
            set { AssociatedModel.LogicalName = value; }
        }

        public string IconId
        {
            get { return AssociatedModel.IconId; }
            set { AssociatedModel.IconId = value; }
        }

        public SystemTypeEnum SystemType
        {
            get { return AssociatedModel.SystemType; }
            set { AssociatedModel.SystemType = value; }
        }

        public string TypeUrn
        {
            get { return AssociatedModel.TypeUrn; }
            set { AssociatedModel.TypeUrn = value; }
        }

        /// <summary>
        /// FieldHandlerName, ParameterSetsModel and ObvobexChangeId are forwarded but not observed.
        /// Bindings to them on the wrapper see a change only when it is written through the wrapper
        /// and the wrapped component raises its own event.
        /// </summary>
        public string FieldHandlerName
        {
            get { return AssociatedModel.FieldHandlerName; }
            set { AssociatedModel.FieldHandlerName = value; }
        }

        /// <summary>
        /// Unlike its unobserved neighbours, InstallerNotes is observed, so direct changes to the
        /// wrapped model reach bindings on the wrapper.
        /// </summary>
        public string InstallerNotes
        {
            get { return AssociatedModel.InstallerNotes; }
            set { AssociatedModel.InstallerNotes = value; }
        }

        public IParameterSetsModel ParameterSetsModel
        {
            get { return AssociatedModel.ParameterSetsModel; }
            set { AssociatedModel.ParameterSetsModel = value; }
        }

        public string ObvobexChangeId
        {
            get { return AssociatedModel.ObvobexChangeId; }
            set { AssociatedModel.ObvobexChangeId = value; }
        }

        /// <summary>
        /// Both keys pass through unchanged, so the result and the handling of unknown keys are
        /// entirely the wrapped model's.
        /// </summary>
        public IParameterModel GetParameterSetParameter(string parameterSetKey, string parameterId)
        {
            return AssociatedModel.GetParameterSetParameter(parameterSetKey, parameterId);
        }

        /// <summary>
        /// If the wrapped model updates ForeignUrnAssociationCollection here, the observer
        /// registered for that property raises the wrapper's notification.
        /// </summary>
        public void SetForeignUrn(string urn)
        {
            AssociatedModel.SetForeignUrn(urn);
        }

        /// <summary>
        /// A null EntityName yields an empty string, so ToString never returns null.
        /// </summary>
        public override string ToString()
        {
            return EntityName ?? "";
        }
    }
}
