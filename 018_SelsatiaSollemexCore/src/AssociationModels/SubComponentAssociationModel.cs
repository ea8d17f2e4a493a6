/*
 * Wraps an ISubComponentModel together with an association id and forwards every
 * ISubComponentModel member to the wrapped model, which the base class exposes as AssociatedModel.
 * The class adds no fields, so reads and writes always go to the wrapped model. The constructor
 * links eight of the wrapped model's properties to this wrapper: when one of them changes on the
 * wrapped model, the wrapper raises a change notification under its own property of the same name.
 * SlotDefinitions, AddressingSchemePrefix, AddressingSchemePreSeparatorGroup and
 * ForeignUrnAssociationCollection are not linked this way.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.AssociationsModels;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Types;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.AssociationModels
{
    public class SubComponentAssociationModel : AssociationModelBase<ISubComponentModel>, ISubComponentModel
    {
        public SubComponentAssociationModel(IIdObject associationId, ISubComponentModel model)
            : base(associationId, model)
        {
            // Each observer watches one property of the wrapped model and re-raises the change
            // under the matching name here. Because of this, code bound to the wrapper sees
            // changes made directly on the wrapped model, not only changes made through these
            // setters.
            PropertyObserverFactory.CreateStatic(AssociatedModel, () => AssociatedModel.LogicalName, _ => OnPropertyChanged(() => LogicalName), false).Register(this);
            PropertyObserverFactory.CreateStatic(AssociatedModel, () => AssociatedModel.IconId, _ => OnPropertyChanged(() => IconId), false).Register(this);
            PropertyObserverFactory.CreateStatic(AssociatedModel, () => AssociatedModel.Parameters, _ => OnPropertyChanged(() => Parameters), false).Register(this);
            PropertyObserverFactory.CreateStatic(AssociatedModel, () => AssociatedModel.ParameterSetsModel, _ => OnPropertyChanged(() => ParameterSetsModel), false).Register(this);
            PropertyObserverFactory.CreateStatic(AssociatedModel, () => AssociatedModel.SystemType, _ => OnPropertyChanged(() => SystemType), false).Register(this);
            PropertyObserverFactory.CreateStatic(AssociatedModel, () => AssociatedModel.TypeUrn, _ => OnPropertyChanged(() => TypeUrn), false).Register(this);
            PropertyObserverFactory.CreateStatic(AssociatedModel, () => AssociatedModel.FieldHandlerName, _ => OnPropertyChanged(() => FieldHandlerName), false).Register(this);
            PropertyObserverFactory.CreateStatic(AssociatedModel, () => AssociatedModel.InstallerNotes, _ => OnPropertyChanged(() => InstallerNotes), false).Register(this);
        }

        /// <summary>
        /// Writes go straight to the wrapped model, but no observer is registered for this
        /// property, so replacing it raises no change notification from the wrapper.
        /// </summary>
        public ISlotDefinitionsModel SlotDefinitions
        {
            get { return AssociatedModel.SlotDefinitions; }
            set { AssociatedModel.SlotDefinitions = value; }
        }

        public string LogicalName
        {
            get { return AssociatedModel.LogicalName; }
            set { AssociatedModel.LogicalName = value; }
        }

        /// <summary>
        /// These are read-only pass-throughs with no observer, so the wrapper never announces
        /// changes to them.
        /// </summary>
        public string AddressingSchemePrefix
        {
            get { return AssociatedModel.AddressingSchemePrefix; }
        }

        public AddressingSchemePreSeparatorGroup AddressingSchemePreSeparatorGroup
        {
            get { return AssociatedModel.AddressingSchemePreSeparatorGroup; }
        }

        public IEnumerable<QualifiedName> ForeignUrnAssociationCollection
        {
            get { return AssociatedModel.ForeignUrnAssociationCollection; }
        }

        public string IconId
        {
            get { return AssociatedModel.IconId; }
            set { AssociatedModel.IconId = value; }
        }

        public IGenericParameterModelBaseList Parameters
        {
            get { return AssociatedModel.Parameters; }
        }

        public IParameterSetsModel ParameterSetsModel
        {
            get { return AssociatedModel.ParameterSetsModel; }
            set { AssociatedModel.ParameterSetsModel = value; }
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

        public string FieldHandlerName
        {
            get { return AssociatedModel.FieldHandlerName; }
            set { AssociatedModel.FieldHandlerName = value; }
        }

        public string InstallerNotes
        {
            get { return AssociatedModel.InstallerNotes; }
            set { AssociatedModel.InstallerNotes = value; }
        }

        /// <summary>
        /// Delegates to the wrapped model. ForeignUrnAssociationCollection is not observed, so any
        /// change this call causes there is not announced by the wrapper.
        /// </summary>
        public void SetForeignUrn(string urn)
        {
            AssociatedModel.SetForeignUrn(urn);
        }

        /// <summary>
        /// Pure pass-through: the lookup, including its handling of unknown keys or ids, belongs
        /// entirely to the wrapped model.
        /// </summary>
        public IParameterModel GetParameterSetParameter(string parameterSetKey, string parameterId)
        {
            return AssociatedModel.GetParameterSetParameter(parameterSetKey, parameterId);
        }
    }
}
