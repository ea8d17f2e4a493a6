/*
 * Builds a view model from a model asynchronously; TModel is contravariant, so a creator for a
 * base model type also accepts derived models.
 */
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Universal.Interfaces
{
    public interface IViewModelCreatorAsync<in TModel, TViewModel>
    {
        Task<TViewModel> CreateAsync(TModel arg);
    }
}
