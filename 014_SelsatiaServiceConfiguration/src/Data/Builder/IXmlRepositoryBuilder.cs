using System.Collections.Generic;
using Selsatia.BaseSystem.Data;
using Selsatia.BaseSystem.Data.Document;
using Selsatia.BaseSystem.Data.Filter;
using Selsatia.Service.Configuration.Data.Undo;

namespace Selsatia.Service.Configuration.Data.Builder
{
    public interface IXmlRepositoryBuilder
    {
        IXmlEntityRepository Object { get; }

        /// <summary>
        ///     Sets a parent entity, either existing collection or entity
        /// </summary>
        /// <param name="id">Id of the parent</param>
        /// <returns>xml repository builder instance, depending on what is added...</returns>
        IXmlRepositoryBuilder WithParentId(EntityKey id);

        /// <summary>
        ///     Sets collection uid
        /// </summary>
        /// <param name="uid">Uid of the collection</param>
        /// <returns>xml repository builder instance, depending on what is added...</returns>
        IXmlRepositoryBuilder WithCollectionUid(string uid);

        /// <summary>
        ///     Adds filters for the xml entities of this repository
        /// </summary>
        /// <param name="filters">List of filters to add</param>
        /// <returns>xml repository builder instance, depending on what is added...</returns>
        IXmlRepositoryBuilder WithFilter(IEnumerable<IXmlEntityContentFilter> filters);

        /// <summary>
        /// Sets an undo-stack for this repository.
        /// </summary>
        /// <param name="undoStack">A valid instance of <see cref="IUndoStack"/> which is used by the repository.</param>
        IXmlRepositoryBuilder WithUndoStack(IUndoStack undoStack);

        /// <summary>
        /// Sets an undo-log-context for this repository.
        /// </summary>
        /// <param name="context">A valid instance of <see cref="IUndoLogContext"/> which is used by the repository.</param>
        IXmlRepositoryBuilder WithUndoStack(IUndoLogContext context);

        /// <summary>
        /// Returns the repository configured by the earlier With calls.
        /// </summary>
        IXmlEntityRepository Build();
    }
}
