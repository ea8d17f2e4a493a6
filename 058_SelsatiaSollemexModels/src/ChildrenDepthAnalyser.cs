/*
 * Finds how many levels of same-entity-type children lie below a service object by walking its
 * child collections recursively and keeping the deepest branch. Only dynamic models can be
 * measured; any other object raises NotImplementedException.
 */
using System.Globalization;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Models
{
    public class ChildrenDepthAnalyser : IChildrenDepthAnalyser
    {
        public int GetDepth(IServiceObject serviceObject)
        {
            var dynamicModel = serviceObject as IDynamicModel;
            if (dynamicModel != null)
            {
                return GetDepth(serviceObject as IDynamicModel);
            }

            throw new System.NotImplementedException(
                string.Format(CultureInfo.InvariantCulture, "Getting the depth of a non IDynamicModel instance not implemented."));
        }

        /// <summary>
        /// A model with no same-type child collections returns 0. A model whose only child has one
        /// child of its own returns 2, because each level adds 1 to the deepest result below it.
        /// </summary>
        private int GetDepth(IDynamicModel model)
        {
            var depth = 0;
            foreach (var childrenCollection in model.GetAllChildCollectionsOfSameEntityType())
            {
                foreach (var child in childrenCollection)
                {
                    // Every child must be a dynamic model, or the cast throws
                    // InvalidCastException.
                    var childDepth = 1 + GetDepth((IDynamicModel)child);

                    if (childDepth > depth)
                    {
                        depth = childDepth;
                    }
                }
            }
            return depth;
        }
    }
}
