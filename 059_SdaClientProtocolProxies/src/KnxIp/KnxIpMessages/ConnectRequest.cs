/*
 * Builds and parses the connect request message. It has a 6-byte header, an 8-byte control
 * endpoint at offset 6, an 8-byte data endpoint at offset 14 and a connection-request structure at
 * offset 22. The constructor picks the structure class from the requested connection type, while
 * FromByteArray replaces it with whichever class the received bytes match. TotalLength and the
 * lengths IsOfType accepts follow the structure size: 24 bytes for management, 26 for tunnel and
 * 28 for the extended tunnel.
 */
using System;

namespace SdaClientProtocolProxies.KnxIp.KnxIpMessages
{
    public class ConnectRequest : Header
    {
        private readonly HpaIv4 _hpaiControl;
        private readonly HpaIv4 _hpaiData;
        private CRI _info;

        /// <summary>
        /// Construct a ConnectRequest of the specified type
        /// </summary>
        /// <param name="type">the connections type for this connect request</param>
        /// <param name="useExt">Whether the extended object should be used (15+ bytes)</param>
        public ConnectRequest(ConnectionType type, bool useExt) : base(ServiceTypeId.ConnectRequest)
        {
            _hpaiControl = new HpaIv4();
            _hpaiData = new HpaIv4();
            if (type == ConnectionType.TunnelConnection)
            {
                if (useExt)
                {
                    _info = new CRITunnelExt();
                }
                else
                {
                    _info = new CRITunnel();
                }
            }
            else if (type == ConnectionType.DeviceMgmtConnection)
            {
                _info = new CRIMgmt();
            }
            else
            {
                // Only tunnel and device-management connections have a structure class here; any
                // other type stops construction with this exception.
                throw new NotImplementedException(string.Format("unsupported connection type for CRI: {0}", type));
            }
            // Example: an extended tunnel request gives 2 + 4 + 16 + 6 = 28 bytes; a management
            // request gives 2 + 4 + 16 + 2 = 24.
            TotalLength =
                ((ushort)
                    (2 + 4 + 2*8 +
                     _info.StructureLength));
        }

        public override string ToString()
        {
            return string.Format("ConnectRequest {3} CtrlEP: {0}, DataEP: {1}, {2}", _hpaiControl, _hpaiData, _info, _hpaiControl.HostProtocol);
        }

        protected override int GetDefaultTotalLength()
        {
            // Fixed at the 28-byte size of the extended tunnel form, whichever structure this
            // instance holds.
            return (2 + 4 + 2*8 + 6);
        }

        public CRI Cri { get { return _info; } }

        public HpaIv4 ControlEndPoint
        {
            get { return _hpaiControl; }
        }

        public HpaIv4 DataEndPoint
        {
            get { return _hpaiData; }
        }

        public override void FromByteArray(byte[] data)
        {
            base.FromByteArray(data);
            _hpaiControl.FromByteArray(data, 6);
            _hpaiData.FromByteArray(data, 14);
            // check for tunnel extension
            if (CRITunnel.IsOfType(data, 22))
            {
                _info = new CRITunnel();
            }
            else
            if (CRITunnelExt.IsOfType(data, 22))
            {
                _info = new CRITunnelExt();
            }
            else
            if (CRIMgmt.IsOfType(data, 22))
            {
                _info = new CRIMgmt();
            }
            else
            {
                // Bytes at offset 22 that match none of the three structures end parsing here,
                // after both endpoints have already been read and with the earlier structure still
                // in _info.
                throw new NotImplementedException("unsupported CRI type");
            }
            _info.FromByteArray(data, 22);
        }

        public override void ToByteArray(byte[] data)
        {
            base.ToByteArray(data);
            _hpaiControl.ToByteArray(data, 6);
            _hpaiData.ToByteArray(data, 14);
            _info.ToByteArray(data, 22);
        }

        public static bool IsOfType(byte[] data)
        {
            if ((data.Length == (2 + 4 + 2*8 + 4) ||
                 data.Length == (2 + 4 + 2*8 + 2) ||
                 data.Length == (2 + 4 + 2*8 + 6)))
            {
                if (IsValidHeader(data))
                {
                    return MakeUShort(data, 2) == (ushort)ServiceTypeId.ConnectRequest;
                }
            }
            return false;
        }

        /// <summary>
        /// Complex clone via byte serialization
        /// </summary>
        /// <returns></returns>
        public new ConnectRequest Clone()
        {
            // Serializes into a buffer of TotalLength bytes, then parses it into a fresh request
            // built with the same structure class. The copy therefore holds its own endpoint and
            // structure objects.
            var bytes = new byte[TotalLength];
            ToByteArray(bytes);
            var result = new ConnectRequest(Cri.ConnectionType, Cri is CRITunnelExt);
            result.FromByteArray(bytes);
            return result;
        }

        public static new bool IsOfTypeExt(byte[] data)
        {
            // Narrows IsOfType to the 28-byte extended tunnel form.
            return IsOfType(data) && data.Length == (2 + 4 + 2 * 8 + 6);
        }
    }
}
