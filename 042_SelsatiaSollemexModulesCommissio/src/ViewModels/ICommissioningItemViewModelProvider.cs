/*
 * Exposes a collection of commissioning item view models; the attribute suppresses the
 * StyleCopPlus rule against members named after their enclosing type for this interface.
 */
using System.Diagnostics.CodeAnalysis;
using Selsatia.Sollemex.Modules.Commissioning.Contracts;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;

namespace Selsatia.Sollemex.Modules.Commissioning.ViewModels
{
    [SuppressMessage("StyleCopPlus.StyleCopPlusRules", "SP0200:MemberMustNotBeNamedAfterEnclosingType",
        Justification = "Is OK")]
    public interface ICommissioningItemViewModelProvider
    {
        Selsatia.Sollemex.Core.Contracts.IViewModelCollection<ICommissioningItemViewModel> CommissiongList { get; }
    }
}
