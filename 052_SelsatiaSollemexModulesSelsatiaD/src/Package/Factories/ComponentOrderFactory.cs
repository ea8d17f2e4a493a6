/*
 * Turns a raw order into a package order description, or returns null when the order is missing or
 * has no number. The order's variations are copied to an array right away, but they are filtered
 * and converted lazily, so new variation objects are built each time the result's Variations is
 * enumerated.
 */
using System.Collections.Generic;
using System.Linq;

using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Factories
{
    public class ComponentOrderFactory : IComponentOrderFactory
    {
        public IPackageComponentOrder Create(IRawOrderModel order)
        {
            if (order != null && !string.IsNullOrEmpty(order.Number))
            {
                var orderInfo = new PackageComponentModel.OrderInfo
                {
                    Number = order.Number,
                    Description = order.Description,
                    Variations = this.ResolveOrderVariations(order.Variations?.ToArray() ?? new IRawOrderVariationModel[0]),
                };

                return orderInfo;
            }

            return null;
        }

        /// <summary>
        /// Drops any variation that lacks an index or a number. For example, a variation with Index
        /// 2 and Number "A1" is kept, while one with a null Index is skipped.
        /// </summary>
        private IEnumerable<IPackageComponentOrderVariation> ResolveOrderVariations(params IRawOrderVariationModel[] variations)
        {
            foreach (var variation in variations)
            {
                if (variation.Index != null && !string.IsNullOrEmpty(variation.Number))
                {
                    yield return new PackageComponentModel.OrderInfo.Variation()
                    {
                        Index = variation.Index.Value,
                        Number = variation.Number,
                        Description = variation.Description,
                    };
                }
            }
        }
    }
}
