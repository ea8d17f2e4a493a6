using Selsatia.BaseSystem.Data;
using Selsatia.BaseSystem.Data.Association;
using Selsatia.BaseSystem.Data.Document;
using Selsatia.BaseSystem.Data.File;
using Selsatia.BaseSystem.Url;
using Selsatia.Service.Configuration.ChangeLog;
using Selsatia.Service.Configuration.Data.Key;
using Selsatia.Service.Configuration.Data.Respository;
using Selsatia.Service.Configuration.Data.Undo;
using Selsatia.Service.Configuration.DataModel;
using Selsatia.Service.Configuration.Service.Data;

namespace Selsatia.Service.Configuration.Data
{
    /// <summary>
    /// UserName can be set, so it is mutable state shared by every persistence and change log this
    /// factory creates afterwards.
    /// </summary>
    public interface IModelFactory
    {
        /// <summary>
        /// User name that this factory holds.
        /// </summary>
        string UserName { get; set; }

        /// <summary>
        /// Builds a change log.
        /// </summary>
        /// <param name="projectUrl"> The url of the project.</param>
        /// <returns>A valid instance of <see cref="IChangeLog"/></returns>
        IChangeLog BuildChangeLog(RestUri projectUrl);

        /// <summary>
        /// Builds a change log, producing events regarding changes in the database.
        /// </summary>
        /// <param name="projectUrl"> The url of the project.</param>
        /// <returns>A valid instance of <see cref="IChangeLog"/></returns>
        IChangeLog CreateBuildEventedChangeLog(RestUri projectUrl);

        /// <summary>
        /// Creates a document repository, which allows modifying persistence saved entities.
        /// By default, the change log is produced by the repository, it has to be disabled an external instance,
        /// which is compatible with <see cref="IChangeLog"/> should be set.
        /// For block operations such as copying, the repository can be set in an undo-able state.
        /// </summary>
        /// <returns>A valid instance of <see cref="IDocumentPersistence"/></returns>
        IDocumentPersistence CreateDocumentPersistence();

        /// <summary>
        /// Creates a file repository, which allows modifying persistence saved entities.
        /// By default, the change log is produced by the repository, it has to be disabled an external instance,
        /// which is compatible with <see cref="IChangeLog"/> should be set.
        /// For block operations such as copying, the repository can be set in an undo-able state.
        /// </summary>
        /// <returns>A valid instance of <see cref="IFilePersistence"/></returns>
        IFilePersistence CreateFilePersistence();

        /// <summary>
        /// Creates an association repository, which allows modifying persistence saved entities.
        /// By default, the change log is produced by the repository, it has to be disabled an external instance,
        /// which is compatible with <see cref="IChangeLog"/> should be set.
        /// For block operations such as copying, the repository can be set in an undo-able state.
        /// </summary>
        /// <returns>a valid instance of <see cref="IAssociationPersistence"/></returns>
        IAssociationPersistence CreateAssociationPersistence();
    }
}
