/*
 * Runs one untyped asynchronous operation and then builds its result through a callback. Any
 * exception is logged at Info level and returned as an Error result with the exception message. A
 * null delegate, or a null task, raises its exception inside the try, so it also ends up as an
 * Error result. Progress is set to 100 in every case.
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
    internal class Step : NotifyBindableBase, IStep
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(Step));
        private readonly Func<Task> getTask;
        private readonly string description;
        private readonly Func<IResult> createResult;

        public Step(Func<Task> getTask, Func<IResult> createResultOrDefault, string description = null)
        {
            this.createResult = createResultOrDefault;
            this.description = description;
            this.getTask = getTask;
        }

        public double Progress
        {
            get => Get<double>();
            private set => Set(value);
        }

        public async Task<IResult> Execute()
        {
            try
            {
                Log.Info($"Executing step: {this.description}");
                await this.getTask().ConfigureAwait(false);
                Log.Info($"Executed step: {this.description}");
                // The callback runs inside the try, so its exceptions also end up as an Error
                // result.
                return this.createResult();
            }
            catch (Exception e)
            {
                Log.Info($"Failed to execute step: {this.description} because of exception {e}");
                return new Result{Status = ResultLevel.Error, SystemMessage = e.Message};
            }
            finally
            {
                // Set in finally so that progress shows complete after both success and failure.
                this.Progress = 100;
            }
        }

        public override string ToString()
        {
            return this.description ?? base.ToString();
        }
    }
}
