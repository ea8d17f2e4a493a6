/*
 * Declares the repository contract used to read and change service objects. Lookups can be typed
 * and go by id, URI, parent, child collection or association. Create, update and delete each come
 * with an AndSave variant. Associations can be created from a collection URI, from two models and
 * a qualified name, from ids, or from a ready link. The SaveChanges overloads carry a history key,
 * an undoable flag and localization elements.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Model;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Contracts
{
    /// <summary>
    /// Disposable, so callers should dispose a repository when they are done with it.
    /// </summary>
    public interface IRepository : IDisposable
    {
        bool IsReadOnly { get; }

        void Create<T>(T model) where T : class, IServiceObject;

        void CreateAndSave<T>(T model) where T : class, IServiceObject;

        void CreateAssociation<T>(T model, RestUri associationCollectionUri, bool removable = true, ISmartIndex predecessor = null, ISmartIndex sucessor = null) where T : IServiceObject;

        void CreateAssociation(IServiceObject model, IServiceObject associatedModel, QualifiedName qualifiedName, ISmartIndex predecessor = null, ISmartIndex sucessor = null);

        /// <summary>
        /// Overload that takes the associated model's sort index as a string instead of
        /// neighbouring smart indexes.
        /// </summary>
        void CreateAssociation(IServiceObject model, IServiceObject associatedModel, QualifiedName qualifiedName, String sortIndexAssociatedModel);

        void Delete<T>(T model) where T : IServiceObject;

        void DeleteAndSave<T>(T model) where T : IServiceObject;

        /// <summary>
        /// Takes an IIdObject, while GetCachedModelById below takes a plain string id.
        /// </summary>
        T GetById<T>(IIdObject id) where T : class;

        IObservableCollection<T> GetChildCollection<T>(IServiceObject serviceObject, QualifiedName qualifiedName) where T : class;

        /// <summary>
        /// The child collection of the object that holds the entities of T.
        /// </summary>
        IObservableCollection<T> GetChildCollection<T>(IServiceObject serviceObject) where T : class;

        IObservableCollection<T> GetCollection<T>(string uri) where T : class;

        /// <summary>
        /// The first overload defaults the history key to an empty string; the other two add an
        /// undoable flag with or without a history key, and all three take localization elements as
        /// params.
        /// </summary>
        void SaveChanges(string historyKey = "", params LocalizationElement[] localizationElements);
        void SaveChanges(string historyKey, bool undoable, params LocalizationElement[] localizationElements);
        void SaveChanges(bool undoable, params LocalizationElement[] localizationElements);

        void Update<T>(T model) where T : IServiceObject;

        void UpdateAndSave<T>(T model) where T : IServiceObject;

        void DeleteAssociation<T>(IServiceObject serviceObject, T associatedObject, QualifiedName qualifiedName) where T : class, IServiceObject;

		/// <summary>
		/// Returns a stream for the given file URI.
		/// </summary>
		Stream GetFileStream(string fileUri);

        void DeleteAssociations(IServiceObject serviceObject, QualifiedName qualifiedName);

        T GetParent<T>(IServiceObject model) where T : class;
        /// <summary>
        /// Overload that bounds the parent lookup with maxParentLevel.
        /// </summary>
        TParent GetParent<TParent>(IServiceObject entity, int maxParentLevel) where TParent : class;

        IEnumerable<IServiceObject> GetChildCollectionsRecursive(IIdObject id);

        IEnumerable<IServiceObject> GetTypedElementsRecursive(IServiceObject parent);

        void CreateProject();
        /// <summary>
        /// Tests pending batch items with a predicate of the same type that IBatchItemQueue.Any
        /// takes.
        /// </summary>
        bool HasChange(Func<IBatchItem, bool> predicate);
        IEnumerable<T> GetChildren<T>(IServiceObject parent, QualifiedName qualifiedName) where T : class;
        T GetCachedModelById<T>(string id) where T : class;
        IObservableCollection<T> GetAssociatedEntities<T>(IServiceObject model, QualifiedName associationName) where T : class, IServiceObject;

        /// <summary>
        /// Returns a bool, unlike the void association operations around it.
        /// </summary>
        bool UpdateAssociationLink(IIdObject associationId, IIdObject sourceId, string sortIndex);
        void DeleteAssociation(IIdObject associationId);
        /// <summary>
        /// Creates an association from ids alone, with an optional smart index.
        /// </summary>
        void CreateAssociationFromIds(IIdObject moveMe, IIdObject targetId, QualifiedName associationName, ISmartIndex newSmartIndex = null);

        /// <summary>
        /// Takes the moving object's id, the drop target's smart index and the target collection,
        /// and saves.
        /// </summary>
        void MoveAndSave(IIdObject movingServiceObjectId, string dropTargetSmartIndex, string targetCollection);

        /// <summary>
        /// Creates a copy of the association where the old target was target.
        /// In many cases you should pass the existingAssociationModel (also possible via traversing).
        /// Disable this ability with null if you just "use" this model.
        /// Remember: For unidirectional associations, there are no associated targets
        /// </summary>
        /// <param name="newInstance">corresponding copy</param>
        /// <param name="target"></param>
        /// <param name="existingAssociationModel"></param>
        void CopyAssociation(IServiceObject newInstance, IServiceObject target, ConfigurationServiceClient.Contracts.AssociationsModels.IAssociationModel existingAssociationModel, QualifiedName? associationName = default);
        /// <summary>
        /// Same signature as the cache facade's GetAllServiceObjects.
        /// </summary>
        IEnumerable<IServiceObject> GetAllServiceObjects();
        /// <summary>
        /// This is the inverse operation of <see cref="GetChildCollectionsRecursive(IIdObject)"/>.
        /// Warning: Not optimized
        /// </summary>
        /// <param name="child">type of [<see cref="IFixedIdServiceObject"/> || <see cref="IDynamicIdServiceObject"/>]</param>
        /// <returns>IEnumerable&lt;IServiceObject&gt;</returns>
        IEnumerable<IServiceObject> GetParents(IServiceObject child);
        /// <summary>
        /// Overload that starts from an id object instead of a service object; its second parameter
        /// is the qualified name of the child collection.
        /// </summary>
        IObservableCollection<T> GetChildCollection<T>(IIdObject idObject, QualifiedName deviceCommissioningStates) where T : class;
        /// <summary>
        /// Overload that takes a ready association link.
        /// </summary>
        void CreateAssociation(IAssociationLink associationLink);
    }
}
