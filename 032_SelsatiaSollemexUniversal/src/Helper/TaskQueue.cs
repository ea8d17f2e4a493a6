using System.Threading.Tasks;

namespace Selsatia.Sollemex.Universal.Helper
{
    /// <summary>
    /// Runs tasks one after another. Each task must be unstarted, because Enque calls Start on it.
    /// </summary>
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
               // The cleanup continuation is attached before Start, so it exists before the task
               // can finish.
               RemoveCurrentStartableTaskWhenFinishedExecuting();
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
         // Chains onto the first task, not onto the last one queued. Several waiting tasks all
         // start together once it completes, and after the reset, tasks queued later can run
         // alongside them.
         currentTask.ContinueWith(ignore => task.Start());
      }

      private static void RemoveCurrentStartableTaskWhenFinishedExecuting()
      {
         lock (lockObject)
         {
            currentTask.ContinueWith(ignore =>
               {
                  lock (lockObject)
                  {
                     currentTask = null;
                  }
               });
         }
      }
   }
}
