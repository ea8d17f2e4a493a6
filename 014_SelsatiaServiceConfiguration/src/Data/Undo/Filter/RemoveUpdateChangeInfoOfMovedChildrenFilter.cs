using Selsatia.Service.Configuration.Filter;

namespace Selsatia.Service.Configuration.Data.Undo.Filter
{
    /// <summary>
    /// Drops the update of an entity that kept its parent while its URL changed: a child that
    /// only moved along with a moved ancestor. The ancestor's own change reports the move.
    /// </summary>
    public class RemoveUpdateChangeInfoOfMovedChildrenFilter : IFilter<IChangeInfo>
    {
        public IChangeInfo Execute(IChangeInfo toFilter)
        {
            var update = toFilter as UpdateEntityChangeInfo;
            if (update != null && update.Action == Action.Update
                && Equals(update.OldEntity.ParentId, update.NewEntity.ParentId)
                && update.OldEntity.Url != update.NewEntity.Url)
            {
                return null;
            }

            return toFilter;
        }
    }
}
