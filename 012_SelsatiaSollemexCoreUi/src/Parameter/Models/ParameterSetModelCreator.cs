/*
 * Creates a parameter set model from a key and the given parameter models, passing the params
 * array on unchanged.
 */
namespace Selsatia.Sollemex.Core.Ui.Parameter.Models
{
    using Selsatia.Sollemex.Core.Contracts.Parameter;

    public class ParameterSetModelCreator : IParameterSetModelCreator
    {
        public IParameterSetModel CreateParameterSet(string key, params IParameterModel[]? parameters)
        {
            return new ParameterSetModel(key, parameters);
        }
    }
}
