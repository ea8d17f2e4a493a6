/*
 * Builds the UI collection of parameter sets for a package host. A collection is first obtained
 * from the injected creator, then each package parameter set is converted by the set factory and
 * added to it.
 */
using System.Linq;

using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Universal.Extensions;

namespace Selsatia.Sollemex.Core.Ui.Parameter.Models
{
    public class ParameterSetsModelFactory
        : IParameterSetsModelFactory
    {
        private readonly IParameterSetModelFactory           parameterSetModelFactory;
        /// <summary>
        /// Invoked once per Create call to obtain the collection that is then filled.
        /// </summary>
        private readonly System.Func<IParameterSetsModel>    parameterSetsModelCreator;

        public ParameterSetsModelFactory
        (
              IParameterSetModelFactory           parameterSetModelFactory
            , System.Func<IParameterSetsModel>    parameterSetsModelCreator
        )
        {
            this.parameterSetModelFactory   = parameterSetModelFactory;
            this.parameterSetsModelCreator  = parameterSetsModelCreator;
        }

        public IParameterSetsModel Create(IPackageParameterSetsHostModel packageParameterSetsHostModel)
        {
            var parameterSetsModel
                = parameterSetsModelCreator();

            // A host without parameter sets yields the collection as the creator returned it, not
            // null.
            if(packageParameterSetsHostModel.ParameterSets == null)
                return parameterSetsModel;

            // Only the outer ParameterSets is null-checked, so its inner ParameterSets must be
            // non-null here.
            packageParameterSetsHostModel
                .ParameterSets
                .ParameterSets
                .Select(parameterSetModelFactory.Create)
                .ForEach(parameterSetsModel.Add);

            return parameterSetsModel;
        }
    }
}
