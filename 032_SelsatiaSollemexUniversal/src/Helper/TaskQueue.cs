/*
 * Runs unstarted tasks one after another in the order they are enqueued. currentTask holds the
 * last task queued. The first task starts at once, and each later one is started by a continuation
 * on its predecessor. When the last queued task finishes, a continuation clears currentTask, so
 * the next Enque starts its task immediately.
 */
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Universal.Helper
{
    public static class TaskQueue
   {
      private static Task currentTask;
      private static object lockObject = new object();

      public static void Enque(Task task)
      {
         lock (lockObject)
         {
            if (NoTaskCurrentlyRunning())
            {
               currentTask = task;
               RemoveCurrentStartableTaskWhenFinishedExecuting();
               // The task must not have been started yet, or Start throws.
               task.Start();
            }
            else
            {
               AppendTaskToCurrentExecutingTask(task);
            }
         }
      }

      private static bool NoTaskCurrentlyRunning()
      {
         return currentTask == null;
      }

      private static void AppendTaskToCurrentExecutingTask(Task task)
      {
         // Chains onto the last task queued, so waiting tasks start one at a time in order.
         var previousTask = currentTask;
         currentTask = task;
         RemoveCurrentStartableTaskWhenFinishedExecuting();
         previousTask.ContinueWith(ignore => task.Start());
      }

      private static void RemoveCurrentStartableTaskWhenFinishedExecuting()
      {
         // The lock can be entered again here, because Enque already holds it on this thread.
         lock (lockObject)
         {
            var finishingTask = currentTask;
            currentTask.ContinueWith(ignore =>
               {
                  lock (lockObject)
                  {
                     // Clearing is skipped when a newer task was queued in the meantime, because
                     // that task is now the one to chain onto.
                     if (currentTask == finishingTask)
                     {
                        currentTask = null;
                     }
                  }
               });
         }
      }
   }
}
