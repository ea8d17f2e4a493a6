/*
 * Wraps an HttpListener on one prefix and hands each incoming request to the controller. Start
 * turns on Basic authentication, starts listening and queues the first BeginGetContext on the
 * thread pool. ListenerCallback completes that request, passes it to Controller.ProcessRequest and
 * then re-arms itself, so requests are accepted one after another along a callback chain. The
 * stopping flag, set by Stop and Dispose, ends that chain.
 */
using Selsatia.BaseSystem.Helper;
using Selsatia.Service.Configuration.Controller;
using log4net;
using System;
using System.Net;
using System.Threading;

namespace Selsatia.Service.Configuration.Listener
{
    public class SimpleListener : IListener
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(Listener));

        private readonly HttpListener httpListener = new HttpListener();

        /// <summary>
        /// Read by ListenerCallback to decide whether to wait for another request.
        /// </summary>
        private bool stopping;

        public SimpleListener(string baseUri, IController controller)
        {
            this.Controller = controller;

            // HttpListener rejects a prefix that does not end in '/' with ArgumentException, so
            // baseUri must follow its prefix format.
            this.httpListener.Prefixes.Add(baseUri);
        }

        public IController Controller
        {
            get;
            private set;
        }

        public void Stop()
        {
            Log.Debug("Stop service listener.");

            try
            {
                // Set before stopping so that the pending callback, which completes when the
                // listener stops, does not re-arm a closed listener.
                this.stopping = true;

                this.httpListener.Stop();
                this.httpListener.Close();
            }
            catch (Exception ex)
            {
                Log.Error("Failed to stop service.", ex);

                throw new ApplicationException("Failed to stop service.", ex);
            }
        }

        public void Start()
        {
            if (!HttpListener.IsSupported)
            {
                Log.Fatal("Http listener not supported by operating system.");

                throw new InvalidOperationException("Http listener not supported by operating system.");
            }

            try
            {
                this.httpListener.AuthenticationSchemes = AuthenticationSchemes.Basic;
                this.httpListener.Start();

                // A false result from QueueUserWorkItem is only logged, so Start can return
                // normally with no request loop running.
                if (!ThreadPool.QueueUserWorkItem(context => ((HttpListener)context).BeginGetContext(this.ListenerCallback, context), this.httpListener))
                {
                    Log.Fatal("Failed to start listener.");
                }
            }
            catch (Exception ex)
            {
                Log.Fatal("Failed to start listener.", ex);

                throw new InvalidOperationException("Failed to start listener.", ex);
            }
        }

        public void Dispose()
        {
            // Same shutdown as Stop, but any exception propagates unwrapped and unlogged.
            this.stopping = true;

            this.httpListener.Stop();
            this.httpListener.Close();
        }

        private void ListenerCallback(IAsyncResult result)
        {
            HttpListener listener = (HttpListener)result.AsyncState;

            try
            {
                // Throws once the listener has been stopped; the catch below logs it and the
                // finally then sees stopping set.
                HttpListenerContext context = listener.EndGetContext(result);
                this.Controller.ProcessRequest(context);
            }
            catch (Exception ex)
            {
                // Controller failures are logged and swallowed so that one bad request does not
                // end the loop.
                Log.ErrorFormat("Error while processing incomming request {0}", ex);
            }
            finally
            {
                // Re-arming in finally keeps the listener accepting after a failed request; after
                // Stop or Dispose no new wait is started.
                if (!this.stopping)
                {
                    listener.BeginGetContext(this.ListenerCallback, listener);
                }
            }
        }
    }
}
