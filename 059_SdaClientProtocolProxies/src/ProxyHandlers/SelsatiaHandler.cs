/*
 * Exposes a remote home server locally through TCP proxies: one for the expert port and three for
 * the Eiblib config, read and write ports, each group switched on by the per-service settings.
 * DoExpose resolves the configured server address through the SDA client, then starts each enabled
 * group. A failing group is torn down and its error text is stored instead of throwing. The two
 * error texts feed ErrorState and HasExposeErrors, and their setters raise PropertyChanged for
 * both the single text and the combined ErrorState. DoUnexpose and Dispose release whatever
 * proxies exist.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Net;
using System.Runtime.CompilerServices;
using SdaClientProtocolProxies.Properties;
using SdaClientProtocolProxies.Settings;
using SdaClientProtocolProxies.TcpUdpProxies;

namespace SdaClientProtocolProxies.ProxyHandlers
{
    public class SelsatiaHandler : INotifyPropertyChanged, IDisposable
    {
        #region events
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion events

        #region fields

        private readonly ActiveConnection _connection;
        private readonly Action<string> _addLineToConnectionLog;
        private readonly IConnectionNotifications _connectionNotifications;

        private bool _exposed;
        /// <summary>
        /// Null or empty means no error; DoExpose sets a text only through its property so the
        /// change events fire.
        /// </summary>
        private string _errorStateExpertProxy;
        private string _errorStateEiblibProxy;

        private TcpProxy _expertProxy;
        private TcpProxy _eiblibConfigProxy;
        private TcpProxy _eiblibReadProxy;
        private TcpProxy _eiblibWriteProxy;

        #endregion fields

        #region ctor

        public SelsatiaHandler(ActiveConnection connection, Action<string> addLineToConnectionLog,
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
            // Assigning the fields directly clears old errors without raising PropertyChanged.
            _errorStateExpertProxy = null;
            _errorStateEiblibProxy = null;
            IPAddress homeServerIp = null;
            // An empty address leaves homeServerIp null, so no proxy is created and no error is
            // recorded; the handler is still marked exposed.
            if (!string.IsNullOrEmpty(SelsatiaProxySettings.RemoteHomeServerAddress))
            {
                homeServerIp = SdaClientHelper.GetRemoteIpAddress(_connection.Client,
                    SelsatiaProxySettings.RemoteHomeServerAddress);
                // An address that cannot be resolved is reported under the expert error, even when
                // only Eiblib is enabled.
                if (homeServerIp == null)
                {
                    ErrorStateExpertProxy = string.Format(Resources.FailedToResolveHomeServerRemoteAddress);
                }
            }

            if (homeServerIp != null)
            {
                if (SelsatiaProxySettings.EnableExpert)
                {
                    try
                    {
                        // The expert proxy sends synchronously with a maximum chunk size of 10000
                        // and a send window of 10; the Eiblib proxies use the default options.
                        _expertProxy = new TcpProxy(
                            new TcpProxySetting(homeServerIp, SelsatiaProxySettings.RemoteExpertPort,
                                SelsatiaProxySettings.LocalExpertPort),
                            _addLineToConnectionLog, _connectionNotifications,
                            new TcpConnectionSendOptions
                            {
                                MaxChunkPacketSize = 10000,
                                Method = TcpConnectionSendOptions.SendMethod.Sync,
                                SendWindowSize = 10
                            }, "HomeServer Experte");
                        _expertProxy.Start(_connection.Client, true);
                    }
                    catch (Exception ex)
                    {
                        // Disposing drops a proxy that was built but failed to start, so
                        // _expertProxy is null whenever the expert error is set here.
                        DisposeExpertProxy();
                        ErrorStateExpertProxy = string.Format(
                            Resources.FailedToCreateSecureTcpProxy, ex.Message);
                    }
                }

                if (SelsatiaProxySettings.EnableEiblib)
                {
                    try
                    {
                        // All three proxies are constructed before any is started, so a failure in
                        // either construction or start reaches the same catch.
                        _eiblibConfigProxy = new TcpProxy(
                            new TcpProxySetting(homeServerIp, SelsatiaProxySettings.RemoteEiblibConfigPort,
                                SelsatiaProxySettings.LocalEiblibConfigPort),
                            _addLineToConnectionLog, _connectionNotifications, TcpConnectionSendOptions.Default,
                            "Eiblib/IP config");
                        _eiblibReadProxy = new TcpProxy(
                            new TcpProxySetting(homeServerIp, SelsatiaProxySettings.RemoteEiblibReadPort,
                                SelsatiaProxySettings.LocalEiblibReadPort),
                            _addLineToConnectionLog, _connectionNotifications, TcpConnectionSendOptions.Default,
                            "Eiblib/IP read");
                        _eiblibWriteProxy = new TcpProxy(
                            new TcpProxySetting(homeServerIp, SelsatiaProxySettings.RemoteEiblibWritePort,
                                SelsatiaProxySettings.LocalEiblibWritePort),
                            _addLineToConnectionLog, _connectionNotifications, TcpConnectionSendOptions.Default,
                            "Eiblib/IP write");

                        _eiblibConfigProxy.Start(_connection.Client, true);
                        _eiblibReadProxy.Start(_connection.Client, true);
                        _eiblibWriteProxy.Start(_connection.Client, true);
                    }
                    catch (Exception ex)
                    {
                        // Tears down all three, started or not, leaving the three fields null
                        // together; ConnectionInfo relies on the read and write proxies being set
                        // whenever the config proxy is.
                        DisposeEiblibProxies();
                        ErrorStateEiblibProxy = string.Format(
                            Resources.FailedToCreateSecureTcpProxy, ex.Message);
                    }
                }
            }

            // Set regardless of errors; callers check HasExposeErrors or ErrorState to see whether
            // proxies actually run.
            _exposed = true;
        }

        /// <summary>
        /// Each proxy is disposed only when present and its field is then nulled, so a repeated
        /// call does nothing.
        /// </summary>
        private void DisposeEiblibProxies()
        {
            if (_eiblibConfigProxy != null)
            {
                _eiblibConfigProxy.Dispose();
                _eiblibConfigProxy = null;
            }

            if (_eiblibReadProxy != null)
            {
                _eiblibReadProxy.Dispose();
                _eiblibReadProxy = null;
            }

            if (_eiblibWriteProxy != null)
            {
                _eiblibWriteProxy.Dispose();
                _eiblibWriteProxy = null;
            }
        }

        private void DisposeExpertProxy()
        {
            if (_expertProxy != null)
            {
                _expertProxy.Dispose();
                _expertProxy = null;
            }
        }

        /// <summary>
        /// Releases whatever proxies exist but keeps the error texts, so ErrorState still reports
        /// the last DoExpose.
        /// </summary>
        public void DoUnexpose()
        {
            DisposeExpertProxy();
            DisposeEiblibProxies();
            _exposed = false;
        }

        public bool IsExposed => _exposed;

        #endregion public methods

        #region properties

        /// <summary>
        /// Raises change events for this property and for ErrorState, because ErrorState is derived
        /// from it.
        /// </summary>
        public string ErrorStateExpertProxy
        {
            get => _errorStateExpertProxy;
            private set
            {
                _errorStateExpertProxy = value;
                OnPropertyChanged(nameof(ErrorStateExpertProxy));
                OnPropertyChanged(nameof(ErrorState));
            }
        }

        public string ErrorStateEiblibProxy
        {
            get => _errorStateEiblibProxy;
            private set
            {
                _errorStateEiblibProxy = value;
                OnPropertyChanged(nameof(ErrorStateEiblibProxy));
                OnPropertyChanged(nameof(ErrorState));
            }
        }

        /// <summary>
        /// Joins the two texts with a newline, expert text first. Expert 'A' and Eiblib 'B' give
        /// 'A', newline, 'B'; an empty expert text gives just 'B'; 'A' with no Eiblib text gives
        /// 'A' followed by a newline. Returns null when neither text is set.
        /// </summary>
        public string ErrorState
        {
            get
            {
                if (!HasExposeErrors)
                {
                    return null;
                }

                var text = _errorStateExpertProxy;
                if (!string.IsNullOrEmpty(text))
                {
                    text += Environment.NewLine;
                }
                else
                {
                    text = string.Empty;
                }

                text += _errorStateEiblibProxy;
                return text;
            }
        }

        #endregion properties

        #region private methods

        /// <summary>
        /// Copies the handler into a local before the null check, so a subscriber removed meanwhile
        /// on another thread cannot lead to a call on null.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion private methods

        #region private properties

        /// <summary>
        /// Looks up the settings for the connection's service id through the cache on every access.
        /// A failed lookup is logged as fatal and rethrown, so DoExpose throws before it sets
        /// _exposed.
        /// </summary>
        public SelsatiaProxySettings SelsatiaProxySettings
        {
            get
            {
                try
                {
                    return ServiceIdSettings.GetSettingsWithCache(_connection.ServiceId).SelsatiaSettings;
                }
                catch (Exception e)
                {
                    GlobalSettings.Logger.FatalFormat(e.Message);
                    throw;
                }
            }
        }

        public bool HasExposeErrors => !string.IsNullOrEmpty(_errorStateEiblibProxy) ||
                                       !string.IsNullOrEmpty(_errorStateExpertProxy);

        /// <summary>
        /// Lists only the groups that are running, one line each; the Eiblib line shows the full
        /// config endpoints but only the ports of the read and write proxies.
        /// </summary>
        public string ConnectionInfo
        {
            get
            {
                var sb = new StringBuilder();
                if (_expertProxy != null)
                {
                    sb.AppendLine(string.Format("Expert connection from {0} to {1}",
                        _expertProxy.LocalEndpoint, _expertProxy.RemoteEndpointInfo));
                }

                if (_eiblibConfigProxy != null)
                {
                    sb.AppendLine(string.Format("Eiblib/IP connection from {0}, {1}, {2} to {3}, {4}, {5}",
                        _eiblibConfigProxy.LocalEndpoint, _eiblibReadProxy.LocalPort, _eiblibWriteProxy.LocalPort,
                        _eiblibConfigProxy.RemoteEndpointInfo, _eiblibReadProxy.RemotePort,
                        _eiblibWriteProxy.RemotePort));
                }

                return sb.ToString();
            }
        }

        #endregion private properties

        #region IDisposable members

        /// <summary>
        /// Releases the proxies through DoUnexpose; the error texts are kept.
        /// </summary>
        public void Dispose()
        {
            DoUnexpose();
        }

        #endregion IDisposable members
    }
}
