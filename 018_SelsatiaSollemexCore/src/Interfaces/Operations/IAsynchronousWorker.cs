/*
 * Four settable delegates are assigned, then RunWorkerAsync is called. DoWork returns object, and
 * ContinueWith receives an object.
 */
using System;

namespace Selsatia.Sollemex.Core.Interfaces.Operations
{
    public interface IAsynchronousWorker
    {
         Func<object> DoWork { get; set; }
         Action<object> ContinueWith { get; set; }
         Action<Exception> OnError { get; set; }
         Action DoFinally { get; set; }

         void RunWorkerAsync();
    }
}
