/*
 * Declares a class whose only member is an empty public constructor, so it holds no state and
 * creates nothing.
 */
using Selsatia.Sollemex.Universal.Types;
using Sollemex.LegacyModule.Contracts.Building;
using Sollemex.LegacyModule.Contracts.Downward.View;
namespace Sollemex.LegacyModule.Building.ViewModel
{
    public class TypedElementFactory
    {
        #region Constructors

        public TypedElementFactory()
        {
        }

        #endregion //Constructors
    }
}
