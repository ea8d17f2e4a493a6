/*
 * Reports named entities whose EntityName is null, empty or whitespace, skipping group address
 * information models, and names each one in the message by a readable label. Only entities that
 * break the rule produce a message.
 */
namespace Selsatia.Sollemex.Core.ProjectIntegrity
{
   using System.Collections.Generic;

   using Selsatia.Sollemex.Core.Contracts;
   using Selsatia.Sollemex.Core.Contracts.ProjectIntegrity;
   using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
   using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;

   public class EntityNameRule : ProjectIntegrityRuleBase<INamedEntity>
   {
      public override IEnumerable<string> Validate(IList<IServiceObject> objectsToBeChecked, IRepository repository)
      {
         var namedEntities = this.GetObjectsToCheck(objectsToBeChecked);

         foreach (var namedEntity in namedEntities)
         {
            if (string.IsNullOrWhiteSpace(namedEntity.EntityName) && !(namedEntity is IGroupAddressInformationModel))
            {
               string entityName = namedEntity.ToString();

               // For GDS objects the label becomes the pre-separator group followed by the quoted
               // logical name; every other entity falls back to its ToString.
               var gdsObjectEntity = namedEntity as IGdsObject;
               if (gdsObjectEntity != null)
               {
                  entityName = string.Format("{0} '{1}'", gdsObjectEntity.AddressingSchemePreSeparatorGroup, gdsObjectEntity.LogicalName);
               }

               yield return "EntityName of " + entityName + " is empty. Please enter a valid name.";
            }
         }
      }
   }
}
