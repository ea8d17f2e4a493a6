namespace Selsatia.Sollemex.Universal.Interfaces.Promisses
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Defines a promise that can used for synchronizing results from asynchronous events. Each promise is a IDisposable that will
    /// automatically unregister itself from its event in case it gets disposed.
    /// Allows to deal with the lack of return value of a method call that is executed asynchronously by waiting for an event 
    /// to occur and test its argument by a provided predicate.
    /// </summary>
    /// <typeparam name="T">Event args type</typeparam>
    public interface IPromise<T> : IDisposable
    {
        /// <summary>
        /// Raised function if that allows for the promise procedure to work.
        /// </summary>
        /// <param name="sender">The sender of the event to test for</param>
        /// <param name="argument">The event args or objects to test for</param>
        void OnEvent(object sender, T argument);

        /// <summary>
        /// Initiates a condition to test against an event argument object before action gets invoked.
        /// </summary>
        /// <param name="predicate">Testing for the arguments</param>
        /// <returns>The promise itself to allow for fluent coding.</returns>
        IPromise<T> When(Predicate<T> predicate);

        /// <summary>
        /// Initiates an action to dispatch in case the respected event is raised with arguments that fulfill the reations between each other.
        /// </summary>
        /// <param name="action">The action to dispatch in case the event and its argument object full fill the predicate</param>
        /// <returns>The promise itself to allow for fluent coding</returns>
        IPromise<T> Then(Action<object, T> action);

        /// <summary>
        /// Intiates an action that gets opeated every time the promise is either disposed or the last action was fired.
        /// </summary>
        /// <param name="action">The action to dispatch in case the last dispatch action is completed</param>
        /// <returns>The promise itself to allow for fluent coding</returns>
        IPromise<T> OnFinished(Action action);

        /// <summary>
        /// Uses the IPromise interface to realize a continuation technique that awaits the complete of the provided promises 
        /// and if all of them are finished calls the provided method on complete. 
        /// </summary>
        /// <param name="promisses">Promises to wait to complete</param>
        /// <param name="onAllFinishedAction">Action on complete of the promisses</param>
        void OnAllFinished(IEnumerable<IPromise<T>> promisses, Action<IEnumerable<IPromise<T>>> onAllFinishedAction);
    }
}
