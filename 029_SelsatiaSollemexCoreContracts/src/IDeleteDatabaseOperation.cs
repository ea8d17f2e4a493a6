/*
 * Contract for a single parameterless operation that deletes a database.
 */
namespace Selsatia.Sollemex.Core.Contracts
{
    public interface IDeleteDatabaseOperation
    {
        void Execute();
    }
}
