/*
 * Turns a package parameter set into a UI parameter set model that keeps the set's key and holds
 * one parameter model per package parameter, each built by the injected parameter model factory.
 */
using System.Linq;

using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Parameter;

namespace Selsatia.Sollemex.Core.Ui.Parameter.Models
{
    public class ParameterSetModelFactory
        : IParameterSetModelFactory
    {
        private readonly IParameterModelFactory parameterModelFactory;

        public ParameterSetModelFactory(IParameterModelFactory parameterModelFactory)
        {
            this.parameterModelFactory = parameterModelFactory;
        }

        /// <summary>
        /// ToArray builds every parameter model during this call, in the package's parameter order,
        /// and each call to the factory also receives the owning set.
        /// </summary>
        public IParameterSetModel Create(IPackageParameterSetModel packageParameterSetModel)
            => new ParameterSetModel
            (
                packageParameterSetModel.Key,
                packageParameterSetModel
                    .Parameters
                    .Select(parameter => parameterModelFactory.Create(packageParameterSetModel, parameter))
                    .ToArray()
            );
    }
}
