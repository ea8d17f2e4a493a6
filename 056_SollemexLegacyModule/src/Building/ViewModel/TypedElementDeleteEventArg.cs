/*
 * Carries the typed element being deleted; the element is set once in the constructor and cannot
 * be changed afterwards.
 */
using Sollemex.LegacyModule.Contracts.Building;

namespace Sollemex.LegacyModule.Building.ViewModel
{
    public class TypedElementDeleteEventArg
    {
        public TypedElementDeleteEventArg(ITypedElement element)
        {
            this.Element = element;
        }

        public ITypedElement Element { get; private set; }
    }
}
