namespace Sollemex.LegacyModule.Common
{
    /// <summary>
    /// The i delete database operation interface.
    /// </summary>
    public interface IDeleteDatabaseOperation
    {
        /// <summary>
        /// The execute.
        /// </summary>
        void Execute();
    }
}
