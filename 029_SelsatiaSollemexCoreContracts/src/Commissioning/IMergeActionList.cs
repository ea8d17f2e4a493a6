/*
 * Mutable merge action list: adds and removes keyed actions, prunes redundant association deletes,
 * and replaces update actions.
 */
namespace Selsatia.Sollemex.Core.Contracts.Commissioning
{
    public interface IMergeActionList : IMergeActionReadonlyList
    {
        void Add(IKey key, ActionType type);
        bool RemoveKey(IKey key);
        void RemoveRedundantDeleteAssociationEntries();
        void ReplaceUpdateByMergeAction(IKey key);
        void ReplaceUpdateByUpdateAction(IKey key);
        void AddAddAction(IKey key);
        void AddDeleteAction(IKey key);
    }
}
