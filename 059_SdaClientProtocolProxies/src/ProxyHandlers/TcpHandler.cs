/*
 * Opens one TCP proxy for each entry in the per-service TCP proxy list and closes them again. A
 * failing entry is logged and skipped so the rest still start. DoUnexpose disposes each started
 * proxy and clears the Comment of the setting whose local port matches it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SdaClientProtocolProxies.Settings;
using SdaClientProtocolProxies.TcpUdpProxies;

namespace SdaClientProtocolProxies.ProxyHandlers
{
    public class TcpHandler : IDisposable
    {
        #region fields

        private readonly ActiveConnection _connection;
        private readonly Action<string> _addLineToConnectionLog;
        private readonly IConnectionNotifications _connectionNotifications;

        private bool _exposed;

        /// <summary>
        /// Only proxies that started are added, so DoUnexpose never touches a failed entry.
        /// </summary>
        private List<TcpProxy> _openConnections = new List<TcpProxy>();

        #endregion fields

        #region ctor

        public TcpHandler(ActiveConnection connection, Action<string> addLineToConnectionLog,
            IConnectionNotifications connectionNotifications)
        {
            _connection = connection;
            _addLineToConnectionLog = addLineToConnectionLog;
            _connectionNotifications = connectionNotifications;
        }

        #endregion ctor

        #region public methods

        public void DoExpose()
        {
            try
            {
                foreach (TcpProxySetting s in TcpProxySettings.TcpProxyList)
                {
                    try
                    {
                        TcpProxy newProxy = new TcpProxy(s, _addLineToConnectionLog, _connectionNotifications,
                            TcpConnectionSendOptions.Default, "TCP");
                        newProxy.Start(_connection.Client, true);
                        _openConnections.Add(newProxy);
                    }
                    catch (Exception e)
                    {
                        GlobalSettings.Logger.ErrorFormat("failed to open TCP connection to {0}:{1}: {2}",
                            s.RemoteIpOrDns, s.RemotePort, e.Message);
                    }
                }
            }
            finally
            {
                // Set in finally, so the handler counts as exposed even if reading the settings
                // throws.
                _exposed = true;
            }
        }

        private void DoUnexpose()
        {
            try
            {
                foreach (var openConnection in _openConnections)
                {
                    // Settings are matched to proxies by local port only; when two settings share
                    // a port, the first one found has its Comment cleared.
                    var setting = TcpProxySettings.TcpProxyList.FirstOrDefault(s =>
                        s.LocalPort == openConnection.LocalPort);
                    if (setting != null)
                    {
                        setting.Comment = string.Empty;
                    }

                    // Runs whether or not a matching setting was found.
                    openConnection.Dispose();
                }
            }
            finally
            {
                // Cleared even if a dispose throws.
                _exposed = false;
            }
        }

        public bool IsExposed => _exposed;

        #endregion public methods

        #region private properties

        /// <summary>
        /// Resolved through the cache on every access, so DoExpose and DoUnexpose each read the
        /// current TCP settings for the connection's service id.
        /// </summary>
        private TcpProxySettings TcpProxySettings
        {
            get
            {
                return ServiceIdSettings.GetSettingsWithCache(_connection.ServiceId)
                    .TcpSettings;
            }
        }

        #endregion private properties

        #region IDisposable members

        public void Dispose()
        {
            DoUnexpose();
        }

        #endregion IDisposable members
    }
}
