/*
 * Measures UDP round-trip latency through the SDA client by sending numbered telegrams from a UDP
 * server to its own address and port and timing each echo. Run opens the server and drives
 * SendTelegrams, which sends one telegram, blocks on an AutoResetEvent until OnUdpDataReceived
 * signals a matching echo, then sends the next. The receive callback updates the minimum, maximum
 * and total durations, Finish derives the average, and Cleanup releases the server on success and
 * on each reported failure.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using LibSdaClient;

namespace SdaClientProtocolProxies.ProxyHandlers
{
    public class UdpLatencyTester
    {
        #region fields

        private readonly SdaClient _sdaClient;
        /// <summary>
        /// Signalled once per matching echo; being auto-reset, each WaitOne consumes one signal
        /// before the next telegram is sent.
        /// </summary>
        private readonly AutoResetEvent _receiveEvent = new AutoResetEvent(false);

        #endregion fields

        public UdpLatencyTester(SdaClient sdaClient)
        {
            _sdaClient = sdaClient;
        }

        #region properties

        private UdpServer _udpServer;
        private TimeSpan _minDuration;
        private TimeSpan _maxDuration;
        private TimeSpan _totalDuration;
        private uint _telegramCount;
        private byte[] _txData;
        private DateTime _lastSendTime;
        private TimeSpan _average;
        private int _curTelegramIndex;

        public TimeSpan AverageDuration => _average;

        public TimeSpan MinDuration => _minDuration;

        public TimeSpan MaxDuration => _maxDuration;

        /// <summary>
        /// Counts telegrams whose echo arrived; after a failed run it equals the index of the
        /// telegram that failed.
        /// </summary>
        public uint ActualTelegramCount => (uint)_curTelegramIndex;

        #endregion properties

        #region public methods

        public bool Run(uint telegramCount, uint telegramSize)
        {
            _udpServer = new UdpServer(_sdaClient);
            // The minimum starts at 360 seconds so the first measured duration replaces it.
            _minDuration = TimeSpan.FromSeconds(360);
            _maxDuration = TimeSpan.Zero;
            _totalDuration = TimeSpan.Zero;
            _telegramCount = telegramCount;
            _txData = new byte[telegramSize];
            // Fill data with bytes from 0xaf on
            for (int i = 0, d = 0xaf; i < telegramSize; i++)
            {
                // Byte i gets (0xaf + i) & 0xff: byte 0 is 0xaf, byte 80 is 0xff and byte 81 wraps
                // to 0x00. The first four bytes are later overwritten with the counter.
                _txData[i] = (byte)(d++ & 0xff);
            }

            // The first IPv4 address returned for an empty host name becomes the bind address; if
            // there is none, FirstOrDefault passes null to OpenSync.
            var localIpAddress =
                _sdaClient.Resolver.GetHostByNameSync("", (uint)GlobalSettings.SdaTimeout.TotalMilliseconds)
                    .FirstOrDefault(ip => ip.AddressFamily == AddressFamily.InterNetwork);
            if (!_udpServer.OpenSync(localIpAddress, 0, (uint)GlobalSettings.SdaTimeout.TotalMilliseconds))
            {
                GlobalSettings.Logger.ErrorFormat("Error opening UDP server!");
                Cleanup();
                return false;
            }

            // The handler is attached only after the open succeeds, just before sending starts.
            _udpServer.OnDataHandler += OnUdpDataReceived;

            return SendTelegrams();
        }

        #endregion public methods

        #region private methods

        private bool SendTelegrams()
        {
            // Each pass sends one telegram and waits for its echo, so only one is in flight. The
            // counter goes big-endian into bytes 0 to 3: index 258 gives 00 00 01 02. This needs
            // telegramSize of at least 4.
            _curTelegramIndex = 0;
            while (_curTelegramIndex < _telegramCount)
            {
                // Put packet counter into the first 4 bytes
                _txData[0] = (byte)((_curTelegramIndex >> 24) & 0xff);
                _txData[1] = (byte)((_curTelegramIndex >> 16) & 0xff);
                _txData[2] = (byte)((_curTelegramIndex >> 8) & 0xff);
                _txData[3] = (byte)(_curTelegramIndex & 0xff);

                // Taken before the send, so the measured time includes the send call.
                _lastSendTime = DateTime.UtcNow;
                if (!_udpServer.SendToAsync(_udpServer.LocalAddress, _udpServer.LocalPort,
                    _txData))
                {
                    GlobalSettings.Logger.ErrorFormat("Error sending packet to UDP server!");
                    Cleanup();
                    return false;
                }

                // Waits up to SdaTimeout; a lost or mismatched echo ends the whole run with false.
                if (!_receiveEvent.WaitOne(GlobalSettings.SdaTimeout))
                {
                    GlobalSettings.Logger.ErrorFormat("Error waiting for echo of packet #{0}!", _curTelegramIndex);
                    Cleanup();
                    return false;
                }

                _curTelegramIndex++;
            }

            Finish();
            return true;
        }


        #endregion private methods

        #region event handlers

        private void OnUdpDataReceived(IPAddress ipAddress, ushort port, byte[] rxData)
        {
            // The whole received buffer must equal the current telegram, counter included, so a
            // late echo of an earlier telegram counts as a mismatch and does not signal.
            if (rxData != null && rxData.SequenceEqual(_txData))
            {
                var dur = DateTime.UtcNow - _lastSendTime;
                _totalDuration += dur;
                if (dur < _minDuration)
                {
                    _minDuration = dur;
                }

                if (dur > _maxDuration)
                {
                    _maxDuration = dur;
                }

                _receiveEvent.Set();
            }
            else
            {
                // Without Set the sender keeps waiting and fails at its timeout.
                GlobalSettings.Logger.ErrorFormat("Echo does not match for packet #{0}!", _curTelegramIndex);
            }
        }

        #endregion event handlers

        #region private methods

        private void Finish()
        {
            // Divides the total by the requested count and truncates to whole milliseconds: 1530
            // ms over 100 telegrams gives 15 ms. Finish runs only when every telegram was echoed.
            _average = TimeSpan.FromMilliseconds((int)(_totalDuration.TotalMilliseconds / _telegramCount));
            Cleanup();
        }

        #endregion private methods

        /// <summary>
        /// Detaches the handler and disposes the server; nulling the field makes a second call do
        /// nothing.
        /// </summary>
        private void Cleanup()
        {
            if (_udpServer != null)
            {
                _udpServer.OnDataHandler -= OnUdpDataReceived;
                _udpServer.Dispose();
                _udpServer = null;
            }
        }
    }
}
