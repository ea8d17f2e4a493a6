/*
 * Defines the Prism event type that carries a TypedElementResizeEventArg payload to its
 * subscribers.
 */
using Microsoft.Practices.Prism.Events;

namespace Sollemex.LegacyModule.Building.ViewModel
{
    public class TypedElementResizeEvent : CompositePresentationEvent<TypedElementResizeEventArg>
    {
        #region Constructors

        public TypedElementResizeEvent()
        {
        }

        #endregion //Constructors
    }
}
