using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Contracts.DataPoints
{
   /// <summary>
   /// Builds URNs for data model objects.
   /// </summary>
   public interface IEntityAddressingScheme
   {
      string GetUrn(IGdsObject gdsObject);

      /// <summary>
      /// Overloads with a repository look up the data there and not in a default source.
      /// </summary>
      string GetUrn(IGdsObject gdsObject, IRepository repository);

      /// <summary>
      /// Provides all entities used by the given one.
      /// </summary>
      /// <param name="currentEntity"></param>
      /// <returns></returns>
      IEnumerable<IGdsObject> CollectLogicalNamesWithinDataModel(IGdsObject currentEntity);

      IEnumerable<IGdsObject> CollectLogicalNamesWithinDataModel(IGdsObject currentEntity, IRepository repository);
   }
}
