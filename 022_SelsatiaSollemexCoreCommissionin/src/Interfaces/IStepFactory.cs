/*
 * Builds steps from task delegates in three ways: an untyped step with an optional result creator,
 * a typed step that maps the task result to an IResult, or a typed step that maps it
 * asynchronously. The description is optional in all three.
 */
using System;
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Contracts.Commissioning;

namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    internal interface IStepFactory
    {
        IStep Create(Func<Task> getTask, Func<IResult> createResult = null, string description = null);

        IStep<TResult> Create<TResult>(Func<Task<TResult>> getTask, Func<TResult, IResult> createResult, string description = null);

        IStep<TResult> CreateAsync<TResult>(Func<Task<TResult>> getTask, Func<TResult, Task<IResult>> createResult, string description = null);
}
}
