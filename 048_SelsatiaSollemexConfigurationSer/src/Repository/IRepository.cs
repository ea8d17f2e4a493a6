/*
 * Contract for a disposable repository of service objects. It creates, updates and deletes models
 * and associations, and it fetches models, parents, child, association and plain collections.
 * SaveChanges commits pending work with optional history keys and localization elements. It also
 * exposes change checks, file streams, parsers and XML serialization.
 */
using System;
using System.IO;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Associations;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Model;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Types;
using System.Xml.Linq;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Repository
{
    public interface IRepository : IDisposable
    {
        bool IsReadOnly { get; }

        void Create<T>(T model) where T : class, IServiceObject;

        /// <summary>
        /// Create, Delete and Update each have an AndSave counterpart with the same generic
        /// signature.
        /// </summary>
        void CreateAndSave<T>(T model) where T : class, IServiceObject;

        /// <summary>
        /// The removable flag defaults to true when omitted.
        /// </summary>
        void CreateAssociation<T>(T model, Uri associationCollectionUri, bool removable = true) where T : IServiceObject;

        void CreateAssociation(IServiceObject model, IServiceObject associatedModel, QualifiedName qualifiedName);

        void Delete<T>(T model) where T : IServiceObject;

        void DeleteAndSave<T>(T model) where T : IServiceObject;

        T GetById<T>(IIdObject id) where T : class;

        ModelCollection<T> GetChildCollection<T>(IServiceObject serviceObject, QualifiedName qualifiedName) where T : class;

        IServiceObjectReadOnlyCollection GetAssociationCollection(IServiceObject model, QualifiedName associationName);

        IObservableCollection<T> GetAssociationCollection<T>(IServiceObject model, QualifiedName associationName) where T : class, IServiceObject;

        ModelCollection<T> GetCollection<T>(Uri uri) where T : class;

        /// <summary>
        /// The three SaveChanges overloads differ in whether a history key and an undoable flag are
        /// supplied, and each takes localization elements as params.
        /// </summary>
        void SaveChanges(string historyKey, params LocalizationElement[] localizationElements);

        void SaveChanges(string historyKey, bool undoable, params LocalizationElement[] localizationElements);

        void SaveChanges(bool undoable, params LocalizationElement[] localizationElements);

        void Update<T>(T model) where T : IServiceObject;

        void UpdateAndSave<T>(T model) where T : IServiceObject;

        void DeleteAssociation(Uri associationUri);

        /// <summary>
        /// Unlike the URI overload, this one returns a bool.
        /// </summary>
        bool DeleteAssociation<T>(IServiceObject serviceObject, T associatedObject, QualifiedName qualifiedName) where T : class, IServiceObject;

        /// <summary>
        /// Takes a predicate evaluated against BatchItem values.
        /// </summary>
        bool HasChange(Func<BatchItem, bool> predicate);

        Stream GetFileStream(Uri fileUri);

        IEntityParser GetParser(IServiceObject model);

        void DeleteAssociations(IServiceObject serviceObject, QualifiedName qualifiedName);

        XElement SerializeXml(IServiceObject model);

        T GetParent<T>(IServiceObject model) where T : class;
    }
}
