/*
 * Keeps function timer channels consistent with the function models linked to them, either
 * reporting mismatches or also fixing them in the repository. Validate and CheckAndRepair both
 * hand off to Check and differ only in its repair flag; because Check is an iterator, no query or
 * repair happens until the caller enumerates the result. Three cases are handled: a disabled timer
 * with exactly one link is enabled, an enabled timer with no links is cleared and disabled, and a
 * timer with several links is cleared and each linked function gets a fresh timer. Any other
 * combination yields nothing.
 */
namespace Selsatia.Sollemex.Core.ProjectIntegrity
{
   using System.Collections.Generic;
   using System.Linq;

   using Selsatia.Sollemex.Core.Contracts.Channel;
   using Selsatia.Sollemex.Core.Contracts.ProjectIntegrity;
   using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model;
   using Selsatia.Sollemex.Modules.Visualization.Contracts.Service;
   using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
   using Selsatia.Sollemex.Universal.Extensions;
   using Selsatia.Sollemex.Universal.Types;
   using Selsatia.Sollemex.Core.Contracts;

   public class FunctionTimerReferenceRule : ProjectIntegrityRuleBase<IFunctionTimerModel>, IProjectIntegrityRepairer
   {
      private readonly ICurrentProjectProvider currentProjectProvider;
      /// <summary>
      /// Used only in the several-links repair, to find each function's device and create its new
      /// timer association.
      /// </summary>
      private readonly IFunctionService functionService;

      public FunctionTimerReferenceRule(ICurrentProjectProvider currentProjectProvider, IFunctionService functionService)
      {
         this.currentProjectProvider = currentProjectProvider;
         this.functionService = functionService;
      }

      public override IEnumerable<string> Validate(IList<IServiceObject> objectsToBeChecked, IRepository repository)
      {
         return this.Check(repository, objectsToBeChecked, repair:false);
      }

      public IEnumerable<string> CheckAndRepair(IList<IServiceObject> objectsToBeChecked, IRepository repository)
      {
         return this.Check(repository, objectsToBeChecked, repair: true);
      }

      /// <summary>
      /// Only turns the flags back on; data points and timer configurations that were cleared
      /// earlier are not restored.
      /// </summary>
      private static void EnableFunctionTimerChannel(IFunctionTimerModel functionTimerModel)
      {
         functionTimerModel.Enabled = true;
         functionTimerModel.Visible = true;
      }

      /// <summary>
      /// Disables and hides the timer and empties its data point and configuration collections; the
      /// null-conditional calls skip any collection that is null.
      /// </summary>
      private static void ClearFunctionTimerChannel(IFunctionTimerModel functionTimerModel)
      {
         functionTimerModel.Enabled = false;
         functionTimerModel.Visible = false;
         functionTimerModel.SceneDataPoints?.Clear();
         functionTimerModel.TimerConfigurations?.Clear();
         functionTimerModel.InputDataPoints?.Clear();
         functionTimerModel.OutputDataPoints?.Clear();
      }

      private IEnumerable<string> Check(IRepository repository, IList<IServiceObject> objectsToBeChecked, bool repair)
      {
         var functionTimerModels = this.GetObjectsToCheck(objectsToBeChecked);
         foreach (var functionTimerModel in functionTimerModels)
         {
            // ToList fixes the linked function models once, so the counts below agree and the
            // repair loop works on a snapshot while associations are being deleted.
            IList<IFunctionModel> functionModels = repository.GetAssociatedEntities<IFunctionModel>(functionTimerModel, QualifiedNames.FunctionTimerToChannelview).ToList();

            // Exactly one link with Enabled false is the first case; an enabled timer with one
            // link falls through every branch and is accepted.
            if (functionModels.Count() == 1 && functionTimerModel.Enabled == false)
            {
               if (repair)
               {
                  EnableFunctionTimerChannel(functionTimerModel);

                  repository.Update(functionTimerModel);
                  repository.SaveChanges();

                  yield return string.Format("The disabled FunctionTimerModel [{0}] had too many associated ChannelviewModels. Expected 0 but was {1}. This issue was solved automatically (Channel enabled).", functionTimerModel.Id.Id, functionModels.Count());
                  // Without continue, the repaired timer would also get the 'still exists' message
                  // below.
                  continue;
               }

               yield return string.Format("The disabled FunctionTimerModel [{0}] had too many associated ChannelviewModels. Expected 0 but was {1}. This issue still exists. Maybe the automatical repair failed.", functionTimerModel.Id.Id, functionModels.Count());
            }
            else if (functionModels.IsEmpty() && functionTimerModel.Enabled)
            {
               if (repair)
               {
                  ClearFunctionTimerChannel(functionTimerModel);

                  repository.Update(functionTimerModel);
                  repository.SaveChanges();

                  yield return "The activated FunctionTimerModel [" + functionTimerModel.Id.Id + "] had no associated ChannelviewModels. This issue was solved automatically (Channel disabled).";
                  continue;
               }

               yield return "The activated FunctionTimerModel [" + functionTimerModel.Id.Id + "] had no associated ChannelviewModels. This issue still exists. Maybe the automatical repair failed.";
            }
            else if(functionModels.Count() > 1)
            {
               if (repair)
               {
                  // The timer is cleared and saved before its links are removed. With three links,
                  // for example, three associations are deleted, three new timers are associated
                  // and the message reports 3.
                  ClearFunctionTimerChannel(functionTimerModel);

                  repository.Update(functionTimerModel);
                  repository.SaveChanges();
                  foreach (var functionModel in functionModels)
                  {
                     repository.DeleteAssociation(functionModel, functionTimerModel, QualifiedNames.ChannelviewToFunctionTimer);
                     
                     // The device is looked up per function, so each new timer association is
                     // created against that function's own device.
                     var parentDevice = this.functionService.GetAssociatedDevice(functionModel);

                     this.functionService.AssociateWithFunctionTimer(functionModel, parentDevice.Id, repository);
                    
                  }

                  // A second save commits the deleted and newly created associations.
                  repository.SaveChanges();

                  yield return string.Format("The FunctionTimerModel [{0}] had too many associated ChannelviewModels. Expected 1 but was {1}. This issue was solved automatically (new empty function timer channels were associated).", functionTimerModel.Id.Id, functionModels.Count());
                  continue;
               }

               yield return string.Format("The FunctionTimerModel [{0}] had too many associated ChannelviewModels. Expected 1 but was {1}. This issue still exists. Maybe the automatical repair failed.", functionTimerModel.Id.Id, functionModels.Count());
            }
         }
      }
   }
}
