/*
 * Contract for a parameterless operation that deletes a database.
 */
namespace Selsatia.Sollemex.Core.Interfaces
{
    public interface IDeleteDatabaseOperation
    {
        void Execute();
    }
}
