/*
 * Runs a caller-supplied DoWork function on a BackgroundWorker and routes its outcome to
 * callbacks: the result goes to ContinueWith, an exception thrown by DoWork goes to OnError if
 * that is set, and DoFinally runs in either case. Set the delegate properties before calling
 * RunWorkerAsync, because the handlers read them when they fire rather than when the worker
 * starts.
 */
using System;
using System.ComponentModel;
using Selsatia.Sollemex.Core.Contracts;

namespace Selsatia.Sollemex.Core.Operations
{
    public class AsynchronousWorker : IAsynchronousWorker
    {
        private readonly Func<BackgroundWorker> createBackgroundWorker;

        public AsynchronousWorker(Func<BackgroundWorker> createBackgroundWorker)
        {
            this.createBackgroundWorker = createBackgroundWorker;
        }

        public Func<Object> DoWork { get; set; }
        public Action<Exception> OnError { get; set; }
        public Action<Object> ContinueWith { get; set; }
        public Action DoFinally { get; set; }

        public void RunWorkerAsync()
        {
            // Each call gets a new worker from the factory, so overlapping runs share no handlers
            // or state.
            BackgroundWorker backgroundWorker = this.createBackgroundWorker();

            backgroundWorker.DoWork += (o, args) => { args.Result = this.DoWork(); };
            // BackgroundWorker catches an exception thrown in DoWork, puts it in args.Error and
            // raises this handler on the starting thread's synchronization context when one
            // exists.
            backgroundWorker.RunWorkerCompleted += (o, args) =>
                                                   {
                                                       try
                                                       {
                                                           if (args.Error == null) // no exception
                                                           {
                                                               this.ContinueWith(args.Result);
                                                           }
                                                           else
                                                           {
                                                               this.OnError?.Invoke(args.Error);
                                                           }
                                                       }
                                                       finally
                                                       {
                                                           // Runs even when ContinueWith or OnError throws.
                                                           this.DoFinally();
                                                       }
                                                   };
            backgroundWorker.RunWorkerAsync();
        }
    }
}
