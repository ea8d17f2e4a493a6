/*
 * Serves HTTP requests under one base URI prefix, with Basic authentication, by handing each
 * incoming request to a controller. Start opens the listener and launches a worker thread that
 * takes one request at a time and passes it to the controller. Stop sets the shared stopping flag
 * and then stops the listener, so the worker leaves its loop. Dispose simply calls Stop.
 */
using System;
using System.Net;
using System.Threading;
using log4net;
using Selsatia.BaseSystem.Helper;
using Selsatia.Service.Configuration.Controller;

namespace Selsatia.Service.Configuration.Listener
{
    public class Listener : IListener, IDisposable
    {
        private static readonly ILog Log =
            EnUsLogManager.GetLogger(typeof(Listener));

        /// <summary>
        /// Registered as the listener's only prefix. HttpListener expects prefixes to end with a
        /// slash.
        /// </summary>
        private readonly string baseUri;
        private readonly HttpListener httpListener = new HttpListener();
        /// <summary>
        /// Written by Start and Stop and read by the worker thread as its loop condition.
        /// </summary>
        private bool stopping;
        private Thread workerThread;

        public Listener(string baseUri, IController controller)
        {
            if (controller == null)
            {
                throw new ArgumentNullException("controller");
            }
            this.baseUri = baseUri;
            Controller = controller;
            httpListener.Prefixes.Add(this.baseUri);
        }

        public IController Controller { get; private set; }

        public void Start()
        {
            Log.DebugFormat("Start service listener (Service Base URI = {0}).", baseUri);

            if (HttpListener.IsSupported)
            {
                try
                {
                    // Reset before starting so that a fresh worker keeps looping.
                    stopping = false;
                    httpListener.AuthenticationSchemes = AuthenticationSchemes.Basic;
                    httpListener.Start();
                    workerThread = new Thread(WorkerThreadMethod);
                    workerThread.Start();
                }
                catch (Exception e)
                {
                    Log.Fatal("Failed to start listener.", e);
                    throw new InvalidOperationException("Failed to start listener.", e);
                }
            }
            else
            {
                Log.Fatal("Http listener not supported by operating system.");
                throw new InvalidOperationException("Http listener not supported by operating system.");
            }
        }

        public void Stop()
        {
            Log.Debug("Stop service listener.");
            try
            {
                stopping = true;
                httpListener.Stop();
                if (workerThread != null)
                {
                    // Waits at most one second for the worker to finish its current request and
                    // see the stopping flag. After that, Stop returns whether or not the thread
                    // has ended.
                    workerThread.Join(1000);
                }
            }
            catch (Exception e)
            {
                Log.Error("Failed to stop service.", e);
                throw new ApplicationException("Failed to stop service.", e);
            }
        }

        public void Dispose()
        {
            Stop();
        }

        private void WorkerThreadMethod(object arg)
        {
            try
            {
                // Requests are handled one after another, so a slow controller call delays every
                // later request.
                while (!stopping)
                {
                    try
                    {
                        // Blocks until a request arrives. Once Stop has been called it throws, the
                        // inner catch logs the error, and the loop exits because stopping is now
                        // true.
                        var context = httpListener.GetContext();
                        // Closes the connection after each response instead of keeping it open.
                        context.Response.KeepAlive = false;
                        if (!Controller.ProcessRequest(context))
                        {
                            Log.Warn("Failed to write error response.");
                        }
                    }
                    catch (Exception e)
                    {
                        // Logs a failure in a single request without ending the worker, so later
                        // requests are still served.
                        Log.Error("Failed to process request.", e);
                    }
                }
            }
            catch (Exception e)
            {
                Log.Fatal("Fatal error in listener callback.", e);
                throw new ApplicationException("Fatal error in listener callback.", e);
            }
        }
    }
}
