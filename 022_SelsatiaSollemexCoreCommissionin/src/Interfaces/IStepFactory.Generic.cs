/*
 * Builder-style step factory. WithTask and WithCreateResult each return a factory, so calls can be
 * chained, and Create then builds the step.
 */
using System;
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Contracts.Commissioning;

namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    internal interface IStepFactory<T>
    {
        IStepFactory<T> WithTask(Func<Task<T>> value);
        IStepFactory<T> WithCreateResult(Func<T, IResult> createStepResultFromTaskResult);
        IStep Create();        
    }
}
