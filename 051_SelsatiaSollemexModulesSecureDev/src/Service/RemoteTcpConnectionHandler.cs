/*
 * Bridges one accepted local TCP client to a remote TcpConnection. A dedicated thread reads from
 * the local stream and sends each chunk to the remote, while data raised by the remote's
 * OnDataHandler is written back to the local stream. Connect must succeed before that thread
 * starts. Each way a side can end leads to CloseConnection, which closes both ends under
 * lockObject and then reports the handler to its owner's callback on a separate task. Dispose
 * stops the loop, closes both ends and waits for the thread.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

using LibSdaClient;

namespace Selsatia.Sollemex.Modules.SecureDeviceAccess.Service
{
    internal class RemoteTcpConnectionHandler : IDisposable
    {
        /// <summary>
        /// Runs at most once per handler, because it is only reached while connection is still set;
        /// TcpProxy uses it to drop and dispose the handler.
        /// </summary>
        private readonly Action<RemoteTcpConnectionHandler> onConnectionClosed;

        /// <summary>
        /// Endpoint strings are captured in the constructor so they stay readable after localClient
        /// is closed and set to null.
        /// </summary>
        private readonly string localEndpointInfo;
        private readonly string localRemoteEndpointInfo;
        /// <summary>
        /// Set only by a successful Connect, so it stays null when the remote never opened; the
        /// owner checks for null or empty to skip the close log.
        /// </summary>
        private string remoteEndpointInfo;

        private TcpConnection connection;
        private TcpClient localClient;

        private Thread commThread;
        /// <summary>
        /// Set by whichever thread sees a side end and polled by the delayed close task, hence
        /// volatile.
        /// </summary>
        private volatile bool remoteClosed;
        private volatile bool localClosed;
        /// <summary>
        /// Created by the first DelayedCloseConnection call; later calls only set their flag.
        /// </summary>
        private Task closeTask;

        /// <summary>
        /// Guards localClient and connection, so a write in OnRemoteData cannot overlap with
        /// CloseConnection closing and nulling the client.
        /// </summary>
        private readonly object lockObject = new object();

        private readonly ManualResetEvent stop = new ManualResetEvent(false);
        public RemoteTcpConnectionHandler(TcpConnection connection, TcpClient localClient, Action<RemoteTcpConnectionHandler> onConnectionClosed)
        {
            this.connection = connection;
            this.localClient = localClient;
            localEndpointInfo = this.localClient.Client.LocalEndPoint.ToString();
            localRemoteEndpointInfo = localClient.Client.RemoteEndPoint.ToString();
            this.onConnectionClosed = onConnectionClosed;

            // Subscribed before Connect, so remote data is forwarded from the moment the remote
            // side opens.
            connection.OnDataHandler += OnRemoteData;
        }

        public string LocalEndPointInfo
        {
            get { return localEndpointInfo; }
        }

        public string LocalRemoteEndPointInfo
        {
            get { return localRemoteEndpointInfo; }
        }

        public string RemoteEndPointInfo
        {
            get { return remoteEndpointInfo; }
        }

        public TcpConnection TcpConnection
        {
            get { return connection; }
        }

        public TcpClient LocalClient
        {
            get { return localClient; }
        }

        public bool Connect(IPAddress remoteIp, ushort remotePort)
        {
            // Opens the remote synchronously with a limit of 10000. On success it starts the
            // local-to-remote pump. On failure it disposes and nulls the connection, so the method
            // returns false and a later CloseConnection skips the owner callback.
            if (connection.OpenSync(remoteIp, remotePort, 10000))
            {
                remoteEndpointInfo = string.Format("{0}:{1}", remoteIp, remotePort);
                commThread = new Thread(CommunicationThread)
                {
                    Name = string.Format("TCP proxy com thread for {0}", localClient.Client.LocalEndPoint),
                };
                commThread.Start();
            }
            else if (connection != null)
            {
                connection.Dispose();
                connection = null;
            }

            return connection != null;
        }

        public void Dispose()
        {
            // Stop is signalled first, so the read loop exits at its next check, and closing the
            // client interrupts a read in progress; the thread then gets up to 3000 ms before
            // being aborted.
            stop.Set();
            CloseConnection();
            if (commThread != null)
            {
                if (!commThread.Join(3000))
                {
                    commThread.Abort();
                }
                commThread = null;
            }
        }

        private void CommunicationThread()
        {
            var netStream = localClient.GetStream();
            // A read that times out after 100000 ms is treated as normal: the loop re-checks stop
            // and reads again.
            netStream.ReadTimeout = 100000;
            // Each read takes at most 2000 bytes, so a larger burst is forwarded in several sends.
            var data = new byte[2000];
            while (!stop.WaitOne(0))
            {
                int bytesRead;
                try
                {
                    bytesRead = netStream.Read(data, 0, data.Length);
                }
                catch (ObjectDisposedException)
                {
                    // The local client was closed while reading, which counts as the local side closing.
                    DelayedCloseConnection(true);
                    break;
                }
                catch (IOException ioException)
                {
                    var socketException = ioException.InnerException as SocketException;
                    if (socketException != null)
                    {
                        if (socketException.SocketErrorCode == SocketError.TimedOut)
                        {
                            // Continue with the next read. A read timeout should be normal.
                            continue;
                        }
                        if (socketException.SocketErrorCode != SocketError.ConnectionReset //occurs when the other side closes the connection
                            && socketException.SocketErrorCode != SocketError.Interrupted) //occurs when dispose is called while a read is happening

                        {
                            Trace.WriteLine(
                                string.Format("CommunicationThread exception in reading from local port {0}: {1} - {2}",
                                    localClient.Client.LocalEndPoint, socketException.SocketErrorCode,
                                    socketException.Message)
                                );
                        }
                    }
                    else
                    {
                        Trace.WriteLine(
                            string.Format("CommunicationThread io exception in reading from local port {0}: {1}",
                                localClient.Client.LocalEndPoint, ioException.Message)
                            );
                    }
                    // Every other IO failure, logged or not, counts as the local side closing.
                    DelayedCloseConnection(true);
                    break;
                }

                if (bytesRead > 0)
                {
                    // Copies exactly bytesRead bytes because SendSync is handed a whole array;
                    // e.g. a 300-byte read sends a new 300-byte array.
                    var dataToSend = new byte[bytesRead];
                    Array.Copy(data, 0, dataToSend, 0, bytesRead);
                    // The field is read once into a local because CloseConnection may null it on
                    // another thread; a null connection or a failed send counts as the remote side
                    // closing.
                    var remote = connection;
                    if (remote == null || !remote.SendSync(dataToSend, 10000))
                    {
                        DelayedCloseConnection(false);
                        break;
                    }
                }
                else
                {
                    // A zero-byte read means the local peer closed its end.
                    DelayedCloseConnection(true);
                    break;
                }
            }
        }
        /// <summary>
        /// Records which side ended. The first call also starts a task that polls every 250 ms
        /// until both sides are flagged or 3000 ms pass, and then closes; e.g. when only the local
        /// side ends, the close happens after about 3 seconds.
        /// </summary>
        private void DelayedCloseConnection(bool localClose)
        {
            if (localClose)
            {
                localClosed = true;
            }
            else
            {
                remoteClosed = true;
            }

            if (closeTask == null)
            {
                closeTask = Task.Factory.StartNew(() =>
                {
                    var sw = new Stopwatch();
                    sw.Start();
                    while (!remoteClosed || !localClosed)
                    {
                        if (sw.ElapsedMilliseconds >= 3000) break;
                        Thread.Sleep(250);
                    }
                    CloseConnection();
                });
            }
        }

        /// <summary>
        /// Can run more than once: the local client is closed only while it is non-null, and the
        /// remote teardown plus the owner callback run only while connection is still set.
        /// </summary>
        private void CloseConnection()
        {
            lock (lockObject)
            {
                if (localClient != null)
                {
                    localClient.Close();
                    localClient = null;
                }

                if (connection == null) return;

                connection.OnDataHandler -= OnRemoteData;
                connection.Dispose();
                connection = null;

                // Runs on its own task so the owner's handling, which calls Dispose and joins
                // commThread, happens outside lockObject and apart from the thread that triggered
                // the close.
                var task = new Task(() =>
                {
                    onConnectionClosed(this);
                });
                task.Start();
            }
        }

        private void OnRemoteData(byte[] data)
        {
            var shouldClose = false;
            // Null or empty data from the remote counts as the remote ending, and a failed write
            // to the local stream also closes; in both cases CloseConnection is called after the
            // lock is released.
            if (data != null && data.Length > 0)
            {
                lock (lockObject)
                {
                    if (localClient != null)
                    {
                        try
                        {
                            localClient.GetStream().Write(data, 0, data.Length);
                        }
                        catch (Exception)
                        {
                            shouldClose = true;
                        }
                    }
                }
            }
            else
            {
                shouldClose = true;
            }
            if (shouldClose)
            {
                CloseConnection();
            }
        }
    }
}
