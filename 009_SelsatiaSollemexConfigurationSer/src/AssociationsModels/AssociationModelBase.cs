/*
 * Wraps an entity model as one side of an association, pairing it with a separate association id
 * and its own SmartIndex. Id, EntityName, Author, Created and LastModified are read through to the
 * wrapped model, and Id and EntityName are also written through to it. The constructor registers
 * observers on the model for four of these: EntityName, Id, Author and LastModified. When one of
 * them changes on the model, the wrapper raises PropertyChanged under its own property name, so
 * listeners bound to the wrapper are updated.
 */
using System;
using System.ComponentModel;

using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using System.Linq.Expressions;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Contracts.AssociationsModels
{
    public class AssociationModelBase<TServiceObject> : IAssociationModel<TServiceObject>, IWeakEventListenerHost where TServiceObject : class, IEntityModel
    {
        private readonly TServiceObject associatedModel;

        public AssociationModelBase(IIdObject associationId, TServiceObject model)
        {
            // Set first, so the listener collection already exists when the observers below are
            // registered with this instance as host.
            WeakEventListenerCollection = new WeakEventListenerCollection();

            associatedModel = model;
            AssociationId = associationId;

            // Each observer ignores newValue and only re-raises the matching property name on this
            // wrapper.
            PropertyObserverFactory
                .CreateStatic(model, () => model.EntityName, newValue =>
                                                                OnPropertyChanged(() => EntityName)).
                Register(this);

            PropertyObserverFactory.CreateStatic(model, () => model.Id, newValue =>
                                                                        OnPropertyChanged(() => Id)).Register(this);

            PropertyObserverFactory.CreateStatic(model, () => model.Author, newValue =>
                                                                            OnPropertyChanged(() => Author)).
                Register(this);

            PropertyObserverFactory
                .CreateStatic(model, () => model.LastModified, newValue =>
                                                               OnPropertyChanged(() => LastModified)).
                Register(this);
        }

        /// <summary>
        /// Stored here and not forwarded, unlike Id, which belongs to the wrapped model.
        /// </summary>
        public IIdObject AssociationId { get; set; }

        public IIdObject Id
        {
            get { return AssociatedModel.Id; }
            set { AssociatedModel.Id = value; }
        }

        public string EntityName
        {
            get { return associatedModel.EntityName; }
            set { associatedModel.EntityName = value; }
        }

        public string Author
        {
            get { return AssociatedModel.Author; }
        }

        public DateTime Created
        {
            get { return AssociatedModel.Created; }
        }

        public DateTime LastModified
        {
            get { return AssociatedModel.LastModified; }
        }

        /// <summary>
        /// Plain auto-property kept on the wrapper and not read from the model.
        /// </summary>
        public string SmartIndex { get; set; }

        public WeakEventListenerCollection WeakEventListenerCollection { get; }

        protected TServiceObject AssociatedModel
        {
            get { return associatedModel; }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // With no subscribers the event is null and nothing is raised.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, e);
            }
        }

        protected void OnPropertyChanged(Expression<Func<object>> propertyNameExpression)
        {
            // Takes the member named in a lambda such as () => EntityName as the property name for
            // the event args.
            OnPropertyChanged(new PropertyChangedEventArgs(ExpressionExtensions.GetExpressionMemberName(propertyNameExpression)));
        }
    }
}
