/*
 * Presents an alarm component model under an association identity by forwarding every property and
 * SetForeignUrn to the associated model held by the base class. Reads and writes go straight
 * through, so the wrapper keeps no copy of any value. The constructor subscribes to changes of six
 * settable properties on the associated model. Each handler re-raises that change under the
 * wrapper's own property name, so listeners bound to the wrapper follow edits made either through
 * it or directly on the model.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.AssociationsModels;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.AssociationModels
{
    public class AlarmComponentAssociationModel : AssociationModelBase<IAlarmComponentModel>, IAlarmComponentModel
    {
        /// <summary>
        /// Both arguments go to the base constructor, and every member below then reaches the model
        /// through AssociatedModel, so the observers can be registered only after the base has run.
        /// </summary>
        public AlarmComponentAssociationModel(IIdObject associationId, IAlarmComponentModel model) : base(associationId, model)
        {
            // Only these six properties are observed. The read-only members below get no observer,
            // so a change to them raises no notification from this wrapper.
            PropertyObserverFactory.CreateStatic(AssociatedModel, () => LogicalName, OnLogicalNameChanged).Register(this);
            PropertyObserverFactory.CreateStatic(AssociatedModel, () => TypeUrn, OnTypeUrnChanged).Register(this);
            PropertyObserverFactory.CreateStatic(AssociatedModel, () => IconId, OnIconIdChanged).Register(this);
            PropertyObserverFactory.CreateStatic(AssociatedModel, () => HardwareId, OnHardwareIdChanged).Register(this);
            PropertyObserverFactory.CreateStatic(AssociatedModel, () => Enabled, OnEnabledChanged).Register(this);
            PropertyObserverFactory.CreateStatic(AssociatedModel, () => Visible, OnVisibleChanged).Register(this);
        }

        /// <inheritdoc />
        public string LogicalName
        {
            get => AssociatedModel.LogicalName;
            // The setter raises nothing itself. Listeners on the wrapper hear of the change only
            // when the associated model reports it and OnLogicalNameChanged runs.
            set => AssociatedModel.LogicalName = value;
        }

        /// <inheritdoc />
        public string AddressingSchemePrefix => AssociatedModel.AddressingSchemePrefix;

        /// <inheritdoc />
        public AddressingSchemePreSeparatorGroup AddressingSchemePreSeparatorGroup =>
            AssociatedModel.AddressingSchemePreSeparatorGroup;

        /// <inheritdoc />
        public IEnumerable<QualifiedName> ForeignUrnAssociationCollection => AssociatedModel.ForeignUrnAssociationCollection;

        /// <inheritdoc />
        public SystemTypeEnum SystemType => AssociatedModel.SystemType;

        /// <inheritdoc />
        public string TypeUrn
        {
            get => AssociatedModel.TypeUrn;
            set => AssociatedModel.TypeUrn = value;
        }

        /// <inheritdoc />
        public string IconId
        {
            get => AssociatedModel.IconId;
            set => AssociatedModel.IconId = value;
        }   

        /// <inheritdoc />
        public string HardwareId
        {
            get => AssociatedModel.HardwareId;
            set => AssociatedModel.HardwareId = value;
        }

        /// <inheritdoc />
        public bool Enabled
        {
            get => AssociatedModel.Enabled;
            set => AssociatedModel.Enabled = value;
        }

        /// <inheritdoc />
        public bool Visible
        {
            get => AssociatedModel.Visible;
            set => AssociatedModel.Visible = value;
        }

        /// <inheritdoc />
        public void SetForeignUrn(string urn) => AssociatedModel.SetForeignUrn(urn);

        #region PropertyObservers

        /// <summary>
        /// The model argument is ignored. The handler only forwards the change under the matching
        /// wrapper property, and the five handlers below follow the same pattern.
        /// </summary>
        private void OnLogicalNameChanged(IAlarmComponentModel model)
        {
            OnPropertyChanged(() => LogicalName);
        }

        private void OnTypeUrnChanged(IAlarmComponentModel model)
        {
            OnPropertyChanged(() => TypeUrn);
        }

        private void OnIconIdChanged(IAlarmComponentModel model)
        {
            OnPropertyChanged(() => IconId);
        }

        private void OnHardwareIdChanged(IAlarmComponentModel model)
        {
            OnPropertyChanged(() => HardwareId);
        }

        private void OnEnabledChanged(IAlarmComponentModel model)
        {
            OnPropertyChanged(() => Enabled);
        }

        private void OnVisibleChanged(IAlarmComponentModel model)
        {
            OnPropertyChanged(() => Visible);
        }

        #endregion
    }
}
