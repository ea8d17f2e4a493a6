/*
 * Validates each data point info that GetObjectsToCheck selects by checking through
 * CheckPropertyToBeNotEmpty that Urn, ValueTypeUrn and ValueSubtypeUrn are all non-blank.
 */
namespace Selsatia.Sollemex.Core.ProjectIntegrity
{
   using System.Collections.Generic;

   using Selsatia.Sollemex.Core.Contracts.DataPoints;
   using Selsatia.Sollemex.Core.Contracts.ProjectIntegrity;
   using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

   public class DataPointInfoRule : ProjectIntegrityRuleBase<IDataPointInfo>
   {
      public override IEnumerable<string> Validate(IList<IServiceObject> objectsToBeChecked, IRepository repository)
      {
         IEnumerable<IDataPointInfo> dataPointInfos = this.GetObjectsToCheck(objectsToBeChecked);
         foreach (var dataPointInfo in dataPointInfos)
         {
            // Each model produces three yielded results in this order, one per property, whether
            // or not the property is filled.
            yield return this.CheckPropertyToBeNotEmpty(dataPointInfo, model => !string.IsNullOrWhiteSpace(model.Urn), "Urn", repository);
            yield return this.CheckPropertyToBeNotEmpty(dataPointInfo, model => !string.IsNullOrWhiteSpace(model.ValueTypeUrn), "ValueTypeUrn", repository);
            yield return this.CheckPropertyToBeNotEmpty(dataPointInfo, model => !string.IsNullOrWhiteSpace(model.ValueSubtypeUrn), "ValueSubtypeUrn", repository);
         }
      }
   }
}
