using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Dynamic;
using System.Runtime.Serialization;
using System.Xml.Linq;
using JetBrains.Annotations;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Associations;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Cache;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Associations
{
    /// <summary>
    /// Represents aassociation model for reverse association.
    /// </summary>
    public class AssociationModel: DynamicObject, IAssociationModel
    {
        private readonly PropertyChangedEventManagerHelper propertyChangedEventManagerHelper;
        private readonly IObjectCacheFacade modelObjectCache;
        private readonly IIdObject associationLinkIdObject;
        private readonly bool deletable;
        private readonly IIdObject id;
        private IDynamicModel model;

        /// <summary>
        /// Initializes a new instance of the <see cref="AssociationModel"/> class.
        /// </summary>
        /// <param name="ids">The Main entity identifier that has association to support <see cref="Tuple{T1}"/></param>
        /// <param name="modelObjectCache">The object cache <see cref="IObjectCacheFacade"/></param>
        /// <param name="deletable">If this model deletable<see cref="bool"/>true if deletable.</param>
        public AssociationModel([NotNull] Tuple<IIdObject, IIdObject> ids, [NotNull] IObjectCacheFacade modelObjectCache, bool deletable)
        {
            this.deletable = deletable;
            // Item1 identifies the associated entity and is the key for the cache lookup in Model.
            // Item2 is kept only as the link id. A null tuple throws NullReferenceException here.
            this.id = ids.Item1;
            this.associationLinkIdObject = ids.Item2;
            this.modelObjectCache = modelObjectCache;
            // Each wrapper has its own helper, so listener registrations are tracked per instance.
            this.propertyChangedEventManagerHelper = new PropertyChangedEventManagerHelper();
        }

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1061:DoNotHideBaseClassMethods", Justification = "Need to notify MVVM")]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Gets whether this model is deletable.
        /// </summary>
        public bool Deletable
        {
            get
            {
                return this.deletable;
            }
        }

        /// <summary>
        /// Gets association Id <see cref="IIdObject"/>.
        /// </summary>
        public IIdObject AssociationLinkIdObject
        {
            get { return this.associationLinkIdObject; }
        }

        /// <summary>
        /// The Id of the association.
        /// </summary>
        public IIdObject Identifier
        {
            get { return this.id; }
        }

        /// <summary>
        /// A static version of the Id.
        /// </summary>
        public string AssociationId
        {
            // Comes from the constructor identifier and never touches the cache, unlike Id and
            // Category, which load the model.
            get { return this.Identifier.Id; }
        }

        /// <summary>
        /// The model of the associated entity, loaded from the object cache on first access.
        /// </summary>
        public IDynamicModel Model
        {
            get
            {
                // The load is retried on every access until the cache returns an IDynamicModel. A
                // missing entry or a value of another type yields null through the 'as' cast, so
                // later member calls on Model throw NullReferenceException.
                if (this.model == null)
                {
                    // The result is cached in the field for the lifetime of this wrapper, so later
                    // cache updates for the same identifier are not picked up here.
                    this.model = this.modelObjectCache.GetModel(this.Identifier) as IDynamicModel;
                }

                return this.model;
            }
        }

        #region Implementation of IServiceObject

        /// <summary>
        /// Gets the (server-side) creation date.
        /// </summary>
        public DateTime CreationDate
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Gets the uri to the ServiceObjects self resource.
        /// </summary>
        public Uri BaseUri
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// The category.
        /// </summary>
        public EntityType Category
        {
            get
            {
                // Reading this forces the cache load.
                return this.Model.Category;
            }
        }

        /// <summary>
        /// The Id.
        /// </summary>
        public IIdObject Id
        {
            get
            {
                // This is the loaded model's Id, not the identifier passed to the constructor.
                // Reading it forces the cache load.
                return this.Model.Id;
            }
        }

        /// <summary>
        /// Gets an entity tag for optimistic concurrency.
        /// </summary>
        public string Etag
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Gets a IEnumerable of all child collections which are currently loaded in this object.
        /// </summary>
        [CLSCompliant(false)]
        public IEnumerable<IServiceObjectReadOnlyCollection> LoadedChildCollections
        {
            get { throw new NotSupportedException(); }
        }

        /// <summary>
        /// The xml interpreter for this Model instance.
        /// </summary>
        public IXmlInterpreter XmlInterpreter
        {
            get
            {
                // Delegates to the loaded model, so this also forces the cache load.
                return this.Model.XmlInterpreter;
            }
        }

        /// <summary>
        /// Updates this object.
        /// </summary>
        /// <param name="notifyProperty">Name of the property to notify after the Update.</param>
        public void Update(string notifyProperty = null)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Gets the child collection for the specified entity type.
        /// </summary>
        /// <param name="entityType">Type of the entity.</param>
        /// <returns>
        /// ChildCollection containing the childs.
        /// </returns>
        /// <exception cref="T:System.NullReferenceException">ChildCollection is not existing or is not loaded.</exception>
        public IServiceObjectReadOnlyCollection GetChildCollection(QualifiedName entityType)
        {
            // The cast requires the loaded model to implement IParent and throws
            // InvalidCastException otherwise. A null model passes the cast and then fails on the
            // call.
            return ((IParent)this.Model).GetChildCollection(entityType);
        }

        /// <summary>
        /// Raises the <seealso cref="PropertyChanged"/> event
        /// </summary>
        /// <param name="e">The event arguments</param>
        public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // Copies the delegate first so a handler that unsubscribes between the null check and
            // the call cannot leave a null delegate to invoke.
            var propertyChanged = this.PropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged(this, e);
            }
        }

        #endregion

        #region Implementation of DynamicObject

        #region Overrides of DynamicObject

        /// <summary>
        /// Implementation of <see cref="DynamicObject.TryGetMember"/> to support dynamic member access of derived types containg instances of <see cref="IDynamicModel"/>.
        /// </summary>
        /// <param name="binder">Information about the accessed member.</param>
        /// <param name="result">The requested member value is returned via this parameter.</param>
        /// <returns>
        /// The result of the member access on the model.
        /// </returns>
        public override bool TryGetMember([NotNull] GetMemberBinder binder, out object result)
        {
            // Reading through Model here is what triggers the lazy cache load on the first dynamic
            // access.
            var dynamicResult = this.Model.TryGetMember(binder, out result);
            // Uses the field rather than the Model property because the call above has just loaded
            // it. Swapping these two lines would register the listener against a field that is
            // still null on the first read. Each dynamic read passes its member name to the
            // helper, so a change on the wrapped model reaches this wrapper's PropertyChanged.
            this.propertyChangedEventManagerHelper.AddListenerOnce(this.model, this, binder.Name);

            return dynamicResult;
        }

        /// <summary>
        /// TrySetMember for model properties.
        /// </summary>
        /// <param name="binder">Object containing binder info</param>
        /// <param name="value">The setting value</param>
        /// <returns>True if setting was successful.</returns>
        public override bool TrySetMember([NotNull] SetMemberBinder binder, object value)
        {
            // Writes do not register a change listener; only dynamic reads do.
            return this.Model.TrySetMember(binder, value);
        }

        #endregion

        #endregion

        #region Implementation of IParent

        /// <summary>
        /// Check if an child entity of a special type exists.
        /// </summary>
        /// <param name="child">entity type of the child</param>
        /// <returns></returns>
        public bool HasChildCollection([NotNull] QualifiedName child)
        {
            // Same IParent requirement as GetChildCollection.
            return ((IParent)this.Model).HasChildCollection(child);
        }

        #endregion

        #region Implementation of IAssociationModelImpl

        /// <summary>
        /// Gets the association collection for reverse associations.
        /// </summary>
        /// <param name="association">The searched association.</param>
        /// <returns>The association collection of this association.</returns>
        public IServiceObjectReadOnlyCollection GetAssociationCollection(QualifiedName association)
        {
            // Needs a loaded model; throws NullReferenceException while the cache has none.
            return this.Model.GetAssociationCollection(association);
        }

        #endregion

        #region Implementation of IRefreshable (Interface used because it has a method "Refresh" (to implement this method on model level)

        /// <summary>
        /// Refresh the class with the given XML.
        /// </summary>
        /// <param name="syndicationXml">The xml element from <see cref="System.ServiceModel.Syndication.SyndicationFeed.ElementExtensions"/></param>
        public void Refresh(XElement syndicationXml)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region Implementation of IParent ;)

        /// <summary>
        /// Checks if in any loaded child collection child entities of the specified type exist.
        /// </summary>
        /// <param name="entityType">Type of the entity.</param>
        /// <returns>Returns <c>True</c> only when a child collection in the current model object is initialized and the collection contains at least on child of the specified type.</returns>
        /// <exception cref="NotImplementedException">
        /// </exception>
        public bool HasChildModelCollection(QualifiedName entityType)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Gets all child collections of same entity type.
        /// </summary>
        /// <returns>All child collections of same entity type.</returns>
        /// <exception cref="NotImplementedException">
        /// </exception>
        [CLSCompliant(false)]
        public IEnumerable<IServiceObjectReadOnlyCollection> GetAllChildCollectionsOfSameEntityType()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Remove collection from loaded collections.
        /// </summary>
        /// <param name="collectionId">The collection identifier.</param>
        /// <exception cref="NotImplementedException">
        /// </exception>
        public void RemoveCollectionFromLoadedCollections(string collectionId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Get uri.
        /// </summary>
        /// <param name="qualifiedName">The qualified name.</param>
        /// <returns>The Uri.</returns>
        /// <exception cref="NotImplementedException">
        /// </exception>
        public Uri GetUri(QualifiedName qualifiedName)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region Implementation of IDynamicModel

        /// <summary>
        /// Returns the property.
        /// </summary>
        /// <param name="propertyName">Property which you are looking for.</param>
        /// <returns>The property.</returns>
        public object GetMember(string propertyName)
        {
            // Plain forward to the model; unlike dynamic reads, it registers no change listener.
            return this.Model.GetMember(propertyName);
        }

        /// <summary>
        /// Sets the property.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="value">The value.</param>
        public void SetMember(string propertyName, object value)
        {
            // Plain forward to the model; any notification it causes still reaches views through
            // the listeners registered by dynamic reads.
            this.Model.SetMember(propertyName, value);
        }

        #endregion

        #region Implementation of IWeakEventListener

        /// <summary>
        /// <see cref="IWeakEventListener.ReceiveWeakEvent"/>
        /// </summary>
        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            // Forwards the wrapped model's notification with this wrapper as sender, so bound
            // views see the change on the object they bound to. Event args that are not
            // PropertyChangedEventArgs are forwarded as null.
            this.OnPropertyChanged(e as PropertyChangedEventArgs);
            // Returning true tells the WPF weak event manager that this listener handled the
            // event.
            return true;
        }

        #endregion

        #region Implementation of IDisposable

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            throw new NotImplementedException();
        }

        #endregion

        #region Implementation of ISerializable

        /// <summary>
        /// Populates a <see cref="T:System.Runtime.Serialization.SerializationInfo"/> with the data needed to serialize the target object.
        /// </summary>
        /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo"/> to populate with data.</param>
        /// <param name="context">The destination (see <see cref="T:System.Runtime.Serialization.StreamingContext"/>) for this serialization.</param>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
