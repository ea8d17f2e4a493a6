using System;

namespace Selsatia.Sollemex.Core.Contracts
{
    /// <summary>
    /// The four delegates are set before RunWorkerAsync is called.
    /// </summary>
    public interface IAsynchronousWorker
    {
        /// <summary>
        /// Called from the background thread.
        /// 
        /// Perform the long work here. The returned value is used by the ContinueWith.
        /// </summary>
        Func<object> DoWork { get; set; }
        /// <summary>
        /// Called from the UI thread when the work is finished.
        /// 
        /// Do all work here that affects UI components.
        /// </summary>
        Action<object> ContinueWith { get; set; }
        /// <summary>
        /// Called from the UI thread when the work finished with an exception.
        /// </summary>
        Action<Exception> OnError { get; set; }
        /// <summary>
        /// Called from the UI thread when the work is finished.
        /// </summary>
        Action DoFinally { get; set; }

        /// <summary>
        /// Runs the worker asynchronously.
        /// </summary>
        void RunWorkerAsync();
    }
}
