/*
 * Builds and parses the connect response: channel at offset 6, status at offset 7, then an 8-byte
 * data endpoint at offset 8 and a connection-response structure at offset 16. The endpoint and
 * structure are present only when the message is longer than 8 bytes. An 8-byte message is the
 * short form without them, and parsing it sets both to null. TotalLength is recomputed after
 * construction and after every parse, from the parts actually present.
 */
namespace SdaClientProtocolProxies.KnxIp.KnxIpMessages
{
    public class ConnectResponse : Header
    {
        public byte Channel;
        public ErrorCodes StatusCode;
        private HpaIv4 _hpaiData;
        private CRD _crd;

        public ConnectResponse(ConnectionType type) : base(ServiceTypeId.ConnectResponse)
        {
            _hpaiData = new HpaIv4();
            if (type == ConnectionType.TunnelConnection)
            {
                _crd = new CRDTunnel();
            }
            else if (type == ConnectionType.DeviceMgmtConnection)
            {
                _crd = new CRDMgmt();
            }
            else
            {
                // Any other connection type leaves no structure, so TotalLength counts the
                // endpoint besides header, channel and status.
                _crd = null;
            }
            SetTotalLength();
        }

        public override string ToString()
        {
            return $"ConnectResponse, Ch# {Channel}, Status {StatusCode}, {_hpaiData}, {_crd}";
        }

        public CRD Crd { get { return _crd; } }

        public HpaIv4 DataEndPoint
        {
            get { return _hpaiData; }
        }


        protected override int GetDefaultTotalLength()
        {
            return (2 + 4 + 2 + 8 + 4);
        }

        public override void FromByteArray(byte[] data)
        {
            base.FromByteArray(data);
            Channel = data[6];
            StatusCode = (ErrorCodes)data[7];
            if (data.Length > 8)
            {
                _hpaiData.FromByteArray(data, 8);
                // add CRD
                if (CRDTunnel.IsOfType(data, 16))
                    _crd = new CRDTunnel();
                else if (CRDMgmt.IsOfType(data, 16))
                    _crd = new CRDMgmt();
                else
                    throw new System.NotImplementedException("unsupported CRD type: " + data.ByteArrayToString(0));

                _crd.FromByteArray(data, 16);
            }
            else
            {
                _hpaiData = null;
                _crd = null;
            }

            SetTotalLength();
        }

        private void SetTotalLength()
        {
            // Example: with both parts absent this is Header.Length + 2, the short error form.
            // Each present part adds its own StructureLength.
            TotalLength =
                ((ushort) (Header.Length + 2 + (_crd != null ? _crd.StructureLength : 0) + (_hpaiData != null ? _hpaiData.StructureLength : 0)));
        }

        public override void ToByteArray(byte[] data)
        {
            base.ToByteArray(data);
            data[6] = Channel;
            data[7] = (byte)StatusCode;
            // The buffer length, not the object's state, decides the form. An 8-byte buffer gets
            // only channel and status; a longer one needs both the endpoint and the structure set.
            if (data.Length > 8)
            {
                _hpaiData.ToByteArray(data, 8);
                _crd.ToByteArray(data, 16);
            }
        }

        public static bool IsOfType(byte[] data)
        {
            if (data.Length == (2 + 4 + 2 + 8 + 4) ||             // tunnel CRD
                data.Length == (2 + 4 + 2 + 8 + 2) ||             // management CRD without tunneling layer
                data.Length == (2 + 4 + 2))                       // error response without HPAI and CRD
            {
                if (IsValidHeader(data))
                {
                    return MakeUShort(data, 2) == (ushort)ServiceTypeId.ConnectResponse;
                }
            }

            return false;
        }

        /// <summary>
        /// Complex clone via byte serialization
        /// </summary>
        /// <returns></returns>
        public new ConnectResponse Clone()
        {
            var bytes = new byte[TotalLength];
            ToByteArray(bytes);
            // The tunnel type only satisfies the constructor. FromByteArray then replaces the
            // structure with the one matching the serialized bytes, or clears both parts for the
            // 8-byte form.
            var result = new ConnectResponse(ConnectionType.TunnelConnection);
            result.FromByteArray(bytes);
            return result;
        }
    }
}
