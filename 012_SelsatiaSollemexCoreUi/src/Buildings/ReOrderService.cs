/*
 * Decides whether dragged objects can be reordered among a parent's existing children. It matches
 * them by Id and compares a single item's position with its drop neighbours.
 */
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Core.Ui.Buildings
{
    public class ReOrderService : IReOrderService
    {
        private readonly IRepositoryFactory repositoryFactory;

        public ReOrderService(IRepositoryFactory repositoryFactory)
        {
            this.repositoryFactory = repositoryFactory;
        }

        public enum Result
        {
            AlreadyOnThatPosition,
            ReOrder,
            UneligibleForReOrder
        }

        /// <summary>
        /// Only items that already are among the existing children can be reordered there; a single
        /// item dropped right next to itself is already on that position.
        /// </summary>
        public Result CanReOrder(IEnumerable<IOrderedModel> existingChildren, ISmartIndex predecessor, ISmartIndex sucessor, params ISerializedServiceObject[] dragObjects)
        {
            var children = existingChildren.ToList();
            // Each drag object maps to its child by Id, or to null when it is not a child.
            var dragItems = dragObjects.Select(dragObject => children.FirstOrDefault(child => child.Id.Equals(dragObject.Id))).ToList();

            // No drag objects, or any object that is not among the children, makes the drop
            // ineligible.
            if (dragItems.Count == 0 || dragItems.Contains(null))
            {
                return Result.UneligibleForReOrder;
            }

            // Only a single item is checked for a no-op; two items dropped beside one of them
            // still give ReOrder.
            if (dragItems.Count == 1 && this.IsOnSamePosition(dragItems[0], predecessor, sucessor))
            {
                return Result.AlreadyOnThatPosition;
            }

            return Result.ReOrder;
        }

        private bool IsOnSamePosition(IOrderedModel dragItem, ISmartIndex predecessor, ISmartIndex sucessor)
        {
            // A null neighbour means the drop is at that end of the list, so it is not compared.
            if (predecessor != null && predecessor.Value.Equals(dragItem.SmartIndex))
            {
                return true;
            }

            return sucessor != null && sucessor.Value.Equals(dragItem.SmartIndex);
        }
    }
}
