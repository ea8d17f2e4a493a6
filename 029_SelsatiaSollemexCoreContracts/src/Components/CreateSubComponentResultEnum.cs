/*
 * Outcomes of adding a sub component; default(T) is Added, with value zero.
 */
namespace Selsatia.Sollemex.Core.Contracts.Components
{
    public enum CreateSubComponentResultEnum
    {
        Added, 
        ParentMissing, 
        Invalid
    }
}
