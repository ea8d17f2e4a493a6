using System.Data;
using Selsatia.BaseSystem.Data;
using Selsatia.Service.Configuration.Data.DataContext;
using Selsatia.Service.Configuration.Event.Args;
using Selsatia.Service.Configuration.Event.Extended;

namespace Selsatia.Service.Configuration.Data
{
    /// <summary>
    /// Calls configure the context before Build() is called. Each With method returns void, so
    /// calls cannot be chained.
    /// </summary>
    public interface IDataContextBuilder
    {
        /// <summary>
        ///     Builds the data context
        /// </summary>
        IDataContext Build();

        /// <summary>
        ///     Adds a given database connection for data reading and writing
        /// </summary>
        /// <param name="connection">Database connection for data operations</param>
        void WithConnection(IDbConnection connection);

        /// <summary>
        ///     Adds a project to the data context
        /// </summary>
        /// <param name="projectId">Id of the project</param>
        void WithProject(EntityKey projectId);

        /// <summary>
        ///     Adds a undo stack to the data context
        /// </summary>
        void WithUndoStack();

        /// <summary>
        ///     Adds an event to the data context
        /// </summary>
        /// <param name="resourceChangedEvent">The value to add</param>
        void WithEvent(IEvent<ResourceChangedEventArgs> resourceChangedEvent);
    }
}
