/*
 * Declares a check of whether sources may be placed under a target. One overload takes serialized
 * objects and one takes live service objects, and both return a restriction result.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;

namespace Selsatia.Sollemex.Core.Contracts.CopyPaste
{
   public interface IRestrictionService 
   {
      IRestrictionResult Validate(IEnumerable<ISerializedServiceObject> sources, IServiceObject target);

      IRestrictionResult Validate(IEnumerable<IServiceObject> serviceObjects, IServiceObject target);
   }
}
