/*
 * Wraps a generic function model behind an association identity and forwards the
 * IGenericFunctionModel members declared here to the associated model inherited from the base
 * class. The constructor subscribes to six properties of the associated model: LogicalName, Urn,
 * ChannelTypeUrn, IconId, Parameters and FullName. It re-raises each change as a property-changed
 * event on this wrapper, so bindings against the wrapper refresh when the underlying model
 * changes. Members without an observer, such as AddressingSchemePrefix, DefaultIcon and
 * ForeignUrnAssociationCollection, are only read through and raise no change event here.
 */
using System.Collections.Generic;

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.AssociationsModels;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.AssociationModels
{
    public class GenericFunctionAssociationModel:AssociationModelBase<IGenericFunctionModel>, IGenericFunctionModel
    {
        public GenericFunctionAssociationModel(IIdObject associationId,
            IGenericFunctionModel model) : base(associationId, model)
        {
            // Each observer watches one property of the associated model, but the OnChangeDo
            // lambda names the wrapper's own property, so listeners on this object see the
            // wrapper's property name.
            PropertyObserverFactory.CreateStatic(AssociatedModel, () => AssociatedModel.LogicalName)
                .OnChangeDo(a => OnPropertyChanged(() => LogicalName))
                .Register(this);


            PropertyObserverFactory.CreateStatic(AssociatedModel, () => AssociatedModel.Urn)
                .OnChangeDo(a => OnPropertyChanged(() => Urn))
               .Register(this);

            PropertyObserverFactory.CreateStatic(AssociatedModel, () => AssociatedModel.ChannelTypeUrn)
                .OnChangeDo(a => OnPropertyChanged(() => ChannelTypeUrn))
               .Register(this);    


            PropertyObserverFactory.CreateStatic(AssociatedModel, () => AssociatedModel.IconId)
                .OnChangeDo(a => OnPropertyChanged(() => IconId))
                .Register(this);


            PropertyObserverFactory.CreateStatic(AssociatedModel, () => AssociatedModel.Parameters)
                .OnChangeDo(a => OnPropertyChanged(() => Parameters))
                .Register(this);

            PropertyObserverFactory.CreateStatic(AssociatedModel, () => AssociatedModel.FullName)
                .OnChangeDo(a => OnPropertyChanged(() => FullName))
                .Register(this);

        }

        public string LogicalName
        {
            get { return AssociatedModel.LogicalName; }
            // Writes straight to the associated model and raises nothing itself; the LogicalName
            // observer from the constructor re-raises whatever change the model reports.
            set { AssociatedModel.LogicalName = value; }
        }
        public string AddressingSchemePrefix => AssociatedModel.AddressingSchemePrefix;
        public AddressingSchemePreSeparatorGroup AddressingSchemePreSeparatorGroup => AssociatedModel.AddressingSchemePreSeparatorGroup;
        public IEnumerable<QualifiedName> ForeignUrnAssociationCollection => AssociatedModel.ForeignUrnAssociationCollection;
        public string ChannelTypeUrn
        {
            get { return AssociatedModel.ChannelTypeUrn; }
            set { AssociatedModel.ChannelTypeUrn = value; }
        }

        public string Urn
        {
            get { return AssociatedModel.Urn; }
            set { AssociatedModel.Urn = value; }
        }

        public string IconId
        {
            get { return AssociatedModel.IconId; }
            set { AssociatedModel.IconId = value; }
        }

        /// <summary>
        /// Hands out the model's own list; its change event comes from the observer on the model's
        /// Parameters property, not from this getter.
        /// </summary>
        public IParameterModelBaseList Parameters => AssociatedModel.Parameters;
        public string FullName
        {
            get { return AssociatedModel.FullName; }
            set { AssociatedModel.FullName = value; }
        }

        public string DefaultIcon => AssociatedModel.DefaultIcon;
        public void SetDefaultIcon(string value)
        {
             AssociatedModel.SetDefaultIcon(value);
        }

        public void SetForeignUrn(string urn)
        {
            AssociatedModel.SetForeignUrn(urn);
        }
    }
}
