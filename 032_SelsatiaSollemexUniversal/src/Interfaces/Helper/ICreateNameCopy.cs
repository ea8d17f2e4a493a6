/*
 * Contract for deriving a copy's name from an old name and the existing names.
 */
namespace Selsatia.Sollemex.Universal.Interfaces.Helper
{
    public interface ICreateNameCopy
    {
        string Create(string oldName, params string[] existingNames);
    }
}
