/*
 * Holds the state of one relayed KNX connection: the client's control and data endpoints, the
 * remote device and connector endpoints, the channel, NAT use, transport protocol and last-use
 * time. Channel starts at InitPhase, and the other negative constants mark channelless UDP or TCP
 * use. SendToLocalClient returns a telegram to the local client over the transport that Protocol
 * selects.
 */
using System;
using System.Net;

namespace SdaClientProtocolProxies.KnxIp
{
    internal class ActiveKnxConnection
    {
        #region vars

        private IPEndPoint _localEndPoint;
        /// <summary>
        /// Shared by all instances; each constructor takes the current value as its _id and then
        /// increments it, so ids start at 0.
        /// </summary>
        private static uint _idCounter;
        private readonly uint _id;

        #endregion vars

        #region published vars

        public const int InitPhase = -1;
        public const int ChannellessUdp = -2;
        public const int ChannellessTcp = -3;
        public IPEndPoint ClientControlEndPoint;
        public IPEndPoint ClientDataEndPoint;
        public int Channel = InitPhase;
        public DateTime LastUse = DateTime.UtcNow;
        public IPEndPoint RemoteDeviceEndPoint;
        public IPEndPoint RemoteConnectorEndPoint;
        public bool UseNat;
        public KnxIpConnection AddedBy;

        #endregion published vars

        #region ctor

        public ActiveKnxConnection()
        {
            lock (this)
            {
                _id = _idCounter++;
            }
        }

        #endregion ctor
        
        #region on

        public override string ToString()
        {
            return string.Format(
                "ActiveCon {0}, {6}, DataEP {4}, ConnectorEP {7}, RemoteEP {1}, Ch# {2}, Nat {5}, LastUse {3}",
                Id, RemoteDeviceEndPoint, Channel, LastUse, ClientDataEndPoint, UseNat, Protocol,
                RemoteConnectorEndPoint);
        }

        #endregion on

        /// <summary>
        /// Joins the client control endpoint with the sequence number, so two connections from the
        /// same endpoint still get different ids.
        /// </summary>
        public string Id => string.Format("{0}#{1}", ClientControlEndPoint, _id);

        public Protocol Protocol { get; set; }
        public bool IsUdp => Protocol == Protocol.Udp;
        public bool IsTcp => Protocol == Protocol.Tcp;

        public IPEndPoint LocalEndPoint
        {
            get => _localEndPoint;
            // Stores a new IPEndPoint built from the value's address and port, not the caller's
            // object; a null value throws here.
            set => _localEndPoint = new IPEndPoint(value.Address, value.Port);
        }
        
        public void SendToLocalClient(byte[] telegram, UdpTcpServer localSocket, bool useControlEndpoint)
        {
            if (IsTcp)
            {
                localSocket.SendTcp(telegram, telegram.Length);
            }
            else
            {
                // Over UDP the flag picks ClientControlEndPoint or ClientDataEndPoint; the TCP
                // send takes no endpoint, so the flag has no effect there.
                localSocket.SendUdp(telegram, telegram.Length, (useControlEndpoint) ? ClientControlEndPoint : ClientDataEndPoint);
            }
        }
    }
}
