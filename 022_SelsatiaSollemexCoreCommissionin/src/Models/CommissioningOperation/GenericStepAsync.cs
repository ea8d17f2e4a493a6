/*
 * Runs one asynchronous operation that produces a value of type T and maps it to a step result
 * through an asynchronous callback. The value is kept in Result. The callback's task is awaited
 * inside the try block. A fault in the mapping therefore becomes an Error result, just like a
 * fault in the operation. Progress ends at 100 whenever a task was obtained.
 */
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Mvvm;
using log4net;
using System;
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Commissioning.Interfaces;
using Selsatia.Sollemex.Core.Contracts.Commissioning;

namespace Selsatia.Sollemex.Core.Commissioning.Models.CommissioningOperation
{
    internal class GenericStepAsync<T> : NotifyBindableBase, IStep<T>
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(GenericStepAsync<T>));
        private readonly Func<Task<T>> getTask;
        private readonly Func<T, Task<IResult>> createResult;
        private readonly string description;

        public GenericStepAsync(Func<Task<T>> getTask, Func<T, Task<IResult>> createResult, string description = null)
        {
            this.description = description;
            this.getTask = getTask;
            this.createResult = createResult;
        }

        public T Result { get; private set; }

        public double Progress
        {
            get => Get<double>();
            private set => Set(value);
        }

        public async Task<IResult> Execute()
        {
            // A null factory, or a factory returning null, yields the internal-error result, and
            // Progress is not touched.
            var task = this.getTask?.Invoke();
            if (task != null)
            {
                try
                {
                    Log.Info($"Executing step: {this.description}");
                    // On an exception here Result keeps its previous value, initially the default
                    // of T.
                    this.Result = await task.ConfigureAwait(false);
                    Log.Info($"Executed step: {this.description}");
                    // Awaiting the mapping within the try means its failure is caught too;
                    // returning the task unawaited would let the fault escape.
                    return await this.createResult(this.Result).ConfigureAwait(false);
                }
                catch (Exception e)
                {
                    Log.Error(
                        $"Failed to execute {this.description} cause of exception: {e}");
                    return new Result {Status = ResultLevel.Error, SystemMessage = e.Message};
                }
                finally
                {
                    // Runs after success, failure and a faulted mapping alike.
                    this.Progress = 100;
                }
            }

            return new Result {Status = ResultLevel.Error, SystemMessage = "GenericStep.Execute has internal error"};
        }

        public override string ToString()
        {
            return this.description ?? base.ToString();
        }
    }
}
