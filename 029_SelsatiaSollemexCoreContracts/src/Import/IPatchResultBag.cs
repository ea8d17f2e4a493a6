/*
 * Internal store of IPatchResult bags keyed by PatchResultBagName, with a disposable scope per
 * name.
 */
namespace Selsatia.Sollemex.Core.Contracts.Import
{
    internal interface IPatchResultBag
    {
        System.IDisposable CreateScoped(PatchResultBagName value);

        IPatchResult GetBag(PatchResultBagName value);
    }
}
