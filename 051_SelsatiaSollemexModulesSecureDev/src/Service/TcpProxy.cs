/*
 * Listens on a local TCP port and, for each accepted client, opens a remote TcpConnection through
 * the SdaClient passed to Start, handing both to a RemoteTcpConnectionHandler that copies data
 * each way. Start must run before LocalPort or LocalEndpoint are read, since both use the
 * listener. Open handlers are kept in openConnections: they are removed when a handler reports its
 * close, and Dispose disposes all of them. Opens, closes and failures are reported through the log
 * callback.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Selsatia.Sollemex.Core.Contracts.Device;
using LibSdaClient;

namespace Selsatia.Sollemex.Modules.SecureDeviceAccess.Service
{
    public class TcpProxy : IDisposable
    {
        private readonly Action<string> addLineToLogWindow;
        private readonly string shortName;
        private SdaClient sdaClient;
        private TcpListener localListener;
        private TcpProxySetting setting;
        private Thread acceptanceThread;
        private readonly ManualResetEvent stop = new ManualResetEvent(false);
        /// <summary>
        /// Touched by the acceptance thread, by handler close callbacks running on tasks, and by
        /// Dispose, so each access locks the list.
        /// </summary>
        private readonly List<RemoteTcpConnectionHandler> openConnections = new List<RemoteTcpConnectionHandler>(); 

        public TcpProxy(TcpProxySetting setting, Action<string> addLineToLogWindow, string shortName = null)
        {
            // TcpProxySetting is a struct, so this field is a copy, and ConnectionErrorInfo
            // written later changes this copy, not the caller's variable.
            this.setting = setting;
            this.setting.ConnectionErrorInfo = String.Empty;
            this.addLineToLogWindow = addLineToLogWindow;
            this.shortName = shortName ?? "TCP";
        }

        public uint LocalPort
        {
            // With a configured port of 0 the port is read from the listener, e.g. a setting of 0
            // with the system assigning 51234 returns 51234; otherwise the configured value is
            // returned.
            get { return (setting.LocalPort == 0) ? (uint)((IPEndPoint)localListener.LocalEndpoint).Port : setting.LocalPort; }
        }

        public IPEndPoint LocalEndpoint
        {
            get { return (IPEndPoint) localListener.LocalEndpoint; }
        }

        public string RemoteEndpointInfo
        {
            get { return string.Format("{0}:{1}", setting.RemoteIp, setting.RemotePort); }
        }

        public uint RemotePort
        {
            get { return setting.RemotePort; }
        }

        public string RemoteIpOrDns
        {
            get { return setting.RemoteIp.ToString(); }
        }

        public void Start(SdaClient client, bool performPortCheck = true)
        {
            try
            {
                // The check rejects 0 for either port, so a dynamically allocated local port needs
                // performPortCheck set to false.
                if (performPortCheck)
                {
                    if (setting.RemotePort == 0 || setting.LocalPort == 0)
                    {

                        throw new Exception(string.Format(
                            "Cannot start {3} proxy for remote IP/DNS {0} as local or remote port is 0 (local={1}, remote={2})",
                            setting.RemoteIp, setting.LocalPort, setting.RemotePort, shortName));

                    }
                }

                sdaClient = client;
                localListener = new TcpListener(setting.LocalAddress, (int)setting.LocalPort);
                localListener.Start(1);
                acceptanceThread = new Thread(AcceptanceThread)
                                    {
                                        Name =
                                            string.Format("TCP proxy acpt for local port {0}", setting.LocalPort)
                                    };
                // Background, so the thread does not keep the process alive when Dispose is never
                // called.
                acceptanceThread.IsBackground = true;
                acceptanceThread.Start();
                addLineToLogWindow(string.Format("Opened {3} proxy for {0}:{1} from local endpoint {2}.", setting.RemoteIp, setting.RemotePort, localListener.LocalEndpoint, shortName));
            }
            catch (Exception ex)
            {
                // The failure text is stored in the setting copy before the exception is rethrown
                // to the caller.
                setting.ConnectionErrorInfo = ex.Message;
                throw;
            }
        }

        public void Dispose()
        {
            // Stopping the listener makes a blocking AcceptTcpClient throw, which lets the loop
            // see stop; the join then waits up to 3000 ms.
            stop.Set();
            if (localListener != null)
            {
                localListener.Stop();
            }
            if (acceptanceThread != null)
            {
                if (!acceptanceThread.Join(3000))
                {
                    acceptanceThread.Abort();
                }
                acceptanceThread = null;
            }
            addLineToLogWindow(string.Format("Closed {2} proxy for {0}:{1}.", setting.RemoteIp, setting.RemotePort, shortName));
            localListener = null;
            // Each handler's Dispose reports back through OnConnectionClosed on a task that waits
            // for this lock, so its Remove then runs against the already cleared list.
            lock (openConnections)
            {
                openConnections.ForEach(c => c.Dispose());
                openConnections.Clear();
            }
        }

        /// <summary>
        /// Loop runs in background thread and blocks waiting for connections from clients
        /// </summary>
        private void AcceptanceThread()
        {
            try
            {
                while (!stop.WaitOne(0))
                {
                    try
                    {
                        var localclient = localListener.AcceptTcpClient();
                        // A value of 0 leaves the socket without a receive timeout; the handler
                        // sets its own stream read timeout once its thread runs.
                        localclient.ReceiveTimeout = 0;
                        // Each accepted client gets its own TcpConnection over the shared
                        // sdaClient.
                        var conn = new RemoteTcpConnectionHandler(new TcpConnection(sdaClient), localclient, OnConnectionClosed);

                        var ip = setting.RemoteIp;
                        // When the remote IP is missing or the connect fails, the handler is
                        // disposed, which closes the accepted local client so it sees its
                        // connection end.
                        if (ip == null || !conn.Connect(ip, setting.RemotePort))
                        {
                            addLineToLogWindow(
                                string.Format("Failed to connect {0} to {1}:{2}", shortName, setting.RemoteIp, setting.RemotePort)
                                );

                            conn.Dispose();
                        }
                        else
                        {
                            lock (openConnections)
                            {
                                openConnections.Add(conn);
                            }
                            addLineToLogWindow(string.Format("Opened {2} connection from {0} to {1}", conn.LocalEndPointInfo,
                                conn.RemoteEndPointInfo, shortName));
                        }
                    }
                    catch (SocketException sex)
                    {
                        // SocketExceptions with this code are ignored and the loop goes on; any
                        // other is rethrown to the outer catch, which ends the thread without
                        // logging.
                        if (sex.ErrorCode != 10004)
                        {
                            throw;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private string FormatRemoteIpOrDns(string remoteIpOrDns, IPAddress remoteIp)
        {
            IPAddress adr;
            if (IPAddress.TryParse(remoteIpOrDns, out adr))
            {
                return remoteIp.ToString();
            }
            else
            {
                return string.Format("{0} - {1}", remoteIpOrDns, remoteIp);
            }
        }

        /// <summary>
        /// Runs on the task started by a handler's CloseConnection. The close is logged only if the
        /// handler had connected; the handler is then removed and disposed.
        /// </summary>
        private void OnConnectionClosed(RemoteTcpConnectionHandler remoteTcpConnectionHandler)
        {
            if (!string.IsNullOrEmpty(remoteTcpConnectionHandler.RemoteEndPointInfo))
            {
                addLineToLogWindow(String.Format("Closed {2} connection from {0} to {1}",
                    remoteTcpConnectionHandler.LocalEndPointInfo, remoteTcpConnectionHandler.RemoteEndPointInfo, shortName));
            }
            lock (openConnections)
            {
                openConnections.Remove(remoteTcpConnectionHandler);
            }
            remoteTcpConnectionHandler.Dispose();
        }
    }

    /// <summary>
    /// Settings for one proxy, copied by value wherever they are assigned.
    /// </summary>
    public struct TcpProxySetting
    {
        public IPAddress RemoteIp { get; set; }
        public ushort RemotePort { get; set; }
        public uint LocalPort { get; set; } //0 to dynamically allocate a local port
        public string ConnectionErrorInfo { get; set; }
        public IPAddress LocalAddress { get; set; }
    }
}
