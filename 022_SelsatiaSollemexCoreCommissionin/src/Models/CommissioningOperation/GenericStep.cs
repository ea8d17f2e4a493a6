/*
 * Runs one asynchronous operation that produces a value of type T and turns that value into a step
 * result. The value is kept in Result, and a callback maps it to an IResult. An exception from the
 * task or from the callback is logged and becomes an Error result carrying the exception message.
 * Whenever a task was obtained, Progress ends at 100, whatever the outcome.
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
    internal class GenericStep<T> : NotifyBindableBase, IStep<T>
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(GenericStep<T>));
        private readonly Func<Task<T>> getTask;
        private readonly Func<T, IResult> createResult;
        private readonly string description;

        public GenericStep(Func<Task<T>> getTask, Func<T, IResult> createResult, string description = null)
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
            // A null factory, or a factory returning null, skips execution and yields the
            // internal-error result, with Progress left unchanged.
            var task = this.getTask?.Invoke();
            if (task != null)
            {
                try
                {
                    Log.Info($"Executing step: {this.description}");
                    // If the task throws, Result keeps its previous value, initially the default
                    // of T.
                    this.Result = await task.ConfigureAwait(false);
                    Log.Info($"Executed step: {this.description}");
                    // The mapping runs inside the try, so an exception it throws is also turned
                    // into an Error result.
                    return this.createResult(this.Result);
                }
                catch (Exception e)
                {
                    Log.Error(
                        $"Failed to execute {this.description} cause of exception: {e}");
                    return new Result {Status = ResultLevel.Error, SystemMessage = e.Message};
                }
                finally
                {
                    // Set in finally so progress shows complete after success and failure alike.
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
