/*
 * Decorates another repository so that every id, model and URI passed in is rewritten to point at
 * one fixed project before the call is forwarded. Most methods run their arguments through
 * PatchProjectId or PatchUri and then delegate. Saving, project creation, change checks, cached
 * lookups by string id and GetAllServiceObjects are forwarded unchanged. Patching service objects
 * changes their Id in place, so callers see the rewritten id afterwards. Association links get
 * special handling: they receive a new generated id, and they are serialized so that member hrefs
 * from other projects can be rewritten before the link is parsed back and forwarded.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Repository.BatchItems;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.AssociationsModels;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Model;
using Selsatia.Sollemex.Universal.Types;
using LocalizationElement = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.LocalizationElement;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Repository
{
    /// <summary>
    /// Requests serviceObject paths to the project with the provided projectId.
    /// </summary>
    public class RepositoryWithInstantProjectIdPatching : IRepositoryWithInstantProjectIdPatching
    {
        private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(typeof(IRepositoryWithInstantProjectIdPatching));

        private readonly IRepository decorated;
        private readonly string projectId;
        private readonly IAssociationLinkParser associationLinkParser;

        /// <summary>
        /// Obtained by converting a default QualifiedName to text; it forms the collection segment
        /// that GetWithProjectPrefix puts in front of a project id.
        /// </summary>
        private readonly string projectCollectionName = TypeDescriptor.GetConverter(typeof(QualifiedName)).ConvertToString(new QualifiedName());

        public RepositoryWithInstantProjectIdPatching(IRepository decorated, string projectId, IAssociationLinkParser associationLinkCreator)
        {
            this.decorated = decorated;
            this.projectId = projectId;
            this.associationLinkParser = associationLinkCreator;
        }

        public bool IsReadOnly => decorated.IsReadOnly;
        public void Dispose()
        {
            // Disposing this decorator also disposes the wrapped repository, so the wrapped
            // instance must not be shared with other users.
            this.decorated.Dispose();
        }

        public void Create<T>(T model) where T : class, IServiceObject
        {
            // The model's Id is overwritten before forwarding, so the caller's object now carries
            // the patched project id.
            this.decorated.Create(PatchProjectId(model));
        }

        public void CreateAndSave<T>(T model) where T : class, IServiceObject
        {
            this.decorated.CreateAndSave(PatchProjectId(model));
        }

        public void CreateAssociation<T>(T model, RestUri associationCollectionUri, bool removable = true, ISmartIndex predecessor = null, ISmartIndex successor = null) where T : IServiceObject
        {
            this.decorated.CreateAssociation(
                PatchProjectId(model), new RestUri(PatchUri(associationCollectionUri.OriginalString), UriKind.Relative), removable, predecessor, successor);
        }

        public void CreateAssociation(IServiceObject model, IServiceObject associatedModel, QualifiedName qualifiedName, ISmartIndex predecessor = null, ISmartIndex sucessor = null)
        {
            this.decorated.CreateAssociation(PatchProjectId(model), PatchProjectId(associatedModel), qualifiedName, predecessor, sucessor);
        }

        public void CreateAssociation(IServiceObject model, IServiceObject associatedModel, QualifiedName qualifiedName, string sortIndexAssociatedModel)
        {
            this.decorated.CreateAssociation(PatchProjectId(model), PatchProjectId(associatedModel), qualifiedName, sortIndexAssociatedModel);
        }

        public void Delete<T>(T model) where T : IServiceObject
        {
            this.decorated.Delete(PatchProjectId(model));
        }

        public void DeleteAndSave<T>(T model) where T : IServiceObject
        {
            this.decorated.DeleteAndSave(PatchProjectId(model));
        }

        public T GetById<T>(IIdObject id) where T : class
        {
            return this.decorated.GetById<T>(PatchProjectId(id));
        }

        public IObservableCollection<T> GetChildCollection<T>(IServiceObject serviceObject, QualifiedName qualifiedName) where T : class
        {
            return this.decorated.GetChildCollection<T>(PatchProjectId(serviceObject), qualifiedName);
        }

        public IObservableCollection<T> GetChildCollection<T>(IServiceObject serviceObject) where T : class
        {
            return this.decorated.GetChildCollection<T>(PatchProjectId(serviceObject));
        }

        public IObservableCollection<T> GetCollection<T>(string uri) where T : class
        {
            // Plain string URIs are patched by wrapping them in a temporary IdObject, so they must
            // contain a recognizable project id.
            return this.decorated.GetCollection<T>(this.PatchUri(uri));
        }

        public void SaveChanges(string historyKey, params Contracts.LocalizationElement[] localizationElements)
        {
            // Saving has no ids to rewrite, so it forwards directly; every change queued through
            // this decorator is already patched.
            this.decorated.SaveChanges(historyKey, localizationElements);
        }

        public void SaveChanges(string historyKey, bool undoable, params Contracts.LocalizationElement[] localizationElements)
        {
            this.decorated.SaveChanges(historyKey, undoable, localizationElements);
        }

        public void SaveChanges(bool undoable, params Contracts.LocalizationElement[] localizationElements)
        {
            this.decorated.SaveChanges(undoable, localizationElements);
        }

        public void Update<T>(T model) where T : IServiceObject
        {
            this.decorated.Update(PatchProjectId(model));
        }

        public void UpdateAndSave<T>(T model) where T : IServiceObject
        {
            this.decorated.UpdateAndSave(PatchProjectId(model));
        }

        public void DeleteAssociation<T>(IServiceObject serviceObject, T associatedObject, QualifiedName qualifiedName) where T : class, IServiceObject
        {
            this.decorated.DeleteAssociation(PatchProjectId(serviceObject), PatchProjectId(associatedObject), qualifiedName);
        }

        public Stream GetFileStream(string fileUri)
        {
            return this.decorated.GetFileStream(this.PatchUri(fileUri));
        }

        public void DeleteAssociations(IServiceObject serviceObject, QualifiedName qualifiedName)
        {
            this.decorated.DeleteAssociations(PatchProjectId(serviceObject), qualifiedName);
        }

        public T GetParent<T>(IServiceObject model) where T : class
        {
            return this.decorated.GetParent<T>(this.PatchProjectId(model));
        }

        public TParent GetParent<TParent>(IServiceObject entity, int maxParentLevel) where TParent : class
        {
            return this.decorated.GetParent<TParent>(this.PatchProjectId(entity), maxParentLevel);
        }

        public IEnumerable<IServiceObject> GetChildCollectionsRecursive(IIdObject id)
        {
            return this.decorated.GetChildCollectionsRecursive(this.PatchProjectId(id));
        }

        public IEnumerable<IServiceObject> GetTypedElementsRecursive(IServiceObject parent)
        {
            return this.decorated.GetTypedElementsRecursive(this.PatchProjectId(parent));
        }

        public void CreateProject()
        {
            this.decorated.CreateProject();
        }

        public bool HasChange(Func<IBatchItem, bool> predicate)
        {
            return decorated.HasChange(predicate);
        }

        public IEnumerable<T> GetChildren<T>(IServiceObject parent, QualifiedName qualifiedName) where T : class
        {
            return this.decorated.GetChildren<T>(this.PatchProjectId(parent), qualifiedName);
        }

        public T GetCachedModelById<T>(string id) where T : class
        {
            // The string id is passed through unpatched, so it must already name the target
            // project.
            return this.decorated.GetCachedModelById<T>(id);
        }

        public IObservableCollection<T> GetAssociatedEntities<T>(IServiceObject model, QualifiedName associationName)
            where T : class, IServiceObject
        {
            return this.decorated.GetAssociatedEntities<T>(this.PatchProjectId(model), associationName);
        }

        public bool UpdateAssociationLink(IIdObject associationId, IIdObject sourceId, string sortIndex)
        {
            return this.decorated.UpdateAssociationLink(this.PatchProjectId(associationId), this.PatchProjectId(sourceId), sortIndex);
        }

        public void DeleteAssociation(IIdObject associationId)
        {
            this.decorated.DeleteAssociation(this.PatchProjectId(associationId));
        }

        public void CreateAssociationFromIds(IIdObject moveMe, IIdObject targetId, QualifiedName associationName, ISmartIndex newSmartIndex = null)
        {
            this.decorated.CreateAssociationFromIds(
                this.PatchProjectId(moveMe),
                this.PatchProjectId(targetId),
                associationName,
                newSmartIndex);
        }

        public void MoveAndSave(IIdObject movingServiceObjectId, string dropTargetSmartIndex, string targetCollection)
        {
            this.decorated.MoveAndSave(
                this.PatchProjectId(movingServiceObjectId),
                dropTargetSmartIndex,
                PatchUri(targetCollection));
        }

        public void CopyAssociation(IServiceObject newInstance, IServiceObject target, IAssociationModel existingAssociationModel, QualifiedName? associationName = null)
        {
            this.decorated.CopyAssociation(
                this.PatchProjectId(newInstance),
                this.PatchProjectId(target),
                this.PatchProjectId(existingAssociationModel),
                associationName);
        }

        public IEnumerable<IServiceObject> GetAllServiceObjects()
        {
            return this.decorated.GetAllServiceObjects();
        }

        public IEnumerable<IServiceObject> GetParents(IServiceObject child)
        {
            return this.decorated.GetParents(this.PatchProjectId(child));
        }

        public IObservableCollection<T> GetChildCollection<T>(IIdObject idObject, QualifiedName qualifiedName) where T : class
        {
            return this.decorated.GetChildCollection<T>(PatchProjectId(idObject), qualifiedName);
        }

        public void CreateAssociation(IAssociationLink associationLink)
        {
            // Each call generates a new GUID, so the forwarded link never reuses the original
            // link's id.
            var newId = Guid.NewGuid().ToString();

            var newProjectUrlPrefix = this.GetWithProjectPrefix(this.projectId);

            // create uri childCollectionParent/$newId
            var newIdObjectString = associationLink.Id.GetParentCollection() + "/$" + newId;

            // replace $OLDID by $PATCHEDID
            string oldProjectIdWithPrefix = this.GetWithProjectPrefix(associationLink.Id.GetProjectId());

            var patchedProjectIdString = newIdObjectString.Replace(oldProjectIdWithPrefix, newProjectUrlPrefix);

            // The incoming link object is changed in place before serialization, so the caller's
            // instance keeps the new id.
            associationLink.Id = new IdObject(patchedProjectIdString, null);

            var associationLinkPatched = this.associationLinkParser.Serialize(associationLink);

            // Gathers the distinct project ids of all association members other than the target
            // project; members already in the target project need no rewriting.
            var oldProjectIds = associationLink.AssociationMembers
                                               .Select(associationMember => associationMember.IdObject.GetProjectId())
                                               .Distinct()
                                               .Except(new[] { this.projectId })
                                               .Select(this.GetWithProjectPrefix);

            // Only href attributes on direct child elements of the serialized link are collected;
            // elements without one are skipped.
            var associationLinkEntityUris = associationLinkPatched.Elements()
                                                                  .Select(element => element.Attribute(XName.Get("href")))
                                                                  .Where(attribute => attribute != null)
                                                                  .ToArray();
            // Each foreign project prefix is replaced in every href, so members from several
            // source projects all end up pointing at the target project.
            foreach (var oldMemberProjectIdWithPrefix in oldProjectIds)
            {
                associationLinkEntityUris.ForEach(entityUri => 
                    entityUri.Value = entityUri.Value.Replace(oldMemberProjectIdWithPrefix, newProjectUrlPrefix));
            }

            Log.Debug("HASHING: Replacing assoc id " + associationLink.Id.Id + " by " + newId);

            // Parsing the edited XML back gives a link whose member references carry the patched
            // project paths, which the raw link object did not.
            var patchedAssociationLink = this.associationLinkParser.Parse(associationLinkPatched);

            this.decorated.CreateAssociation(patchedAssociationLink);
        }

        private T PatchProjectId<T>(T original) where T : IServiceObject
        {
            // Mutates the model passed in and returns that same instance rather than a copy.
            original.Id = this.PatchProjectId(original.Id);

            return original;
        }

        private IIdObject PatchProjectId(IIdObject original)
        {
            // Every occurrence of the old project id text in the URI is replaced, and the result
            // is a new IdObject with a null second argument.
            return new IdObject(original.UriString.Replace(original.GetProjectId(), this.projectId), null);
        }

        private string PatchUri(string original)
        {
            return this.PatchProjectId(new IdObject(original, null)).UriString;
        }

        private string GetWithProjectPrefix(string newProjectId)
        {
            // For example, a project id "abc" gives the collection name followed by "/$abc/".
            return this.projectCollectionName + "/$" + newProjectId + "/";
        }
    }
}
