/*
 * Defines the Prism event type whose payload is TypedElementNavigationEventArg, so publishers and
 * subscribers share one typed channel.
 */
using Microsoft.Practices.Prism.Events;

namespace Sollemex.LegacyModule.Building.ViewModel
{
    public class TypedElementNavigationEvent : CompositePresentationEvent<TypedElementNavigationEventArg>
    {
        #region Constructors

        public TypedElementNavigationEvent()
        {
        }

        #endregion //Constructors
    }
}
