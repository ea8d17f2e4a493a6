/*
 * Describes a collection of typed elements that also acts as drop target, auto-select consumer,
 * action notifier and observable collection, and carries its own Id and SubType.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
using Selsatia.Sollemex.Universal.Types;

namespace Sollemex.LegacyModule.Contracts.Building
{
    public interface ILocationCollection :
        IDynamicViewModelCollection<ITypedElement>,
        IAutoSelectConsumer,
        INotifyActionPerformed,
        IDropTarget,
        IObservableCollection
    {
        IIdObject Id { get; }

        TypedElementSubTypeEnum SubType { get; }

        /// <summary>
        /// Lets a caller test a candidate subtype against this collection before creating an
        /// element of it.
        /// </summary>
        bool CanAdd(TypedElementSubTypeEnum newSubType);
        /// <summary>
        /// Builds an element from a template and returns its id; the flag selects whether an action
        /// message goes with the creation.
        /// </summary>
        IIdObject CreateTypedElement(IDynamicViewModelTemplate buildingTemplate, bool withActionMessage);
    }
}
