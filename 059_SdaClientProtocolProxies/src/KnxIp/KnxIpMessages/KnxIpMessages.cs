/*
 * Defines three small fixed-layout pieces. The first is a four-byte connection header (length,
 * channel, sequence counter, status) that callers place at an offset of their choice. The other
 * two are the connection-state request and response messages, which build on the shared Header
 * base and use fixed offsets after a 6-byte header. The request carries the channel and a control
 * endpoint, the response the channel and a status. Each message's IsOfType accepts a buffer only
 * when its length, header validity and service type at offset 2 all match.
 */
namespace SdaClientProtocolProxies.KnxIp.KnxIpMessages
{
    public class ConnectionHeader
    {
        /// <summary>
        /// Defaults to 4 for newly created headers; FromByteArray overwrites it with whatever the
        /// buffer holds.
        /// </summary>
        public byte StructureLength = 4;
        public byte Channel;
        public byte SequenceCounter;
        public ErrorCodes Status;

        public override string ToString()
        {
            return $"ConHeader Ch# {Channel}, Seq {SequenceCounter}, Status={Status}";
        }

        /// <summary>
        /// get the data from a byte array representation of this header
        /// </summary>
        /// <param name="data">byte array with header info</param>
        /// <param name="index">byte index into data to be used and updated</param>
        public void FromByteArray(byte[] data, int index)
        {
            StructureLength = data[index++];
            Channel = data[index++];
            SequenceCounter = data[index++];
            Status = (ErrorCodes)data[index];
        }
        /// <summary>
        /// store this header data into the specified byte array
        /// </summary>
        /// <param name="data">byte array to be filled with header info</param>
        /// <param name="index">start index into data array</param>
        public void ToByteArray(byte[] data, int index)
        {
            data[index++] = (StructureLength);
            data[index++] = (Channel);
            data[index++] = (SequenceCounter);
            data[index] = ((byte)Status);
        }
    }
}

namespace SdaClientProtocolProxies.KnxIp.KnxIpMessages
{
    public class ConnectionStateRequest : Header
    {
        private readonly HpaIv4 _hpaiControl;
        public byte Channel;

        public ConnectionStateRequest() : base(ServiceTypeId.ConnectionStateRequest)
        {
            _hpaiControl = new HpaIv4();
        }

        public override string ToString()
        {
            return $"ConStateRequest ControlEP: {_hpaiControl}, Ch# {Channel}";
        }

        protected override int GetDefaultTotalLength()
        {
            // 6-byte header, channel, a reserved byte and an 8-byte control endpoint: 16 bytes.
            return 2 + 4 + 2 + 8;
        }

        public HpaIv4 ControlEndPoint
        {
            get { return _hpaiControl; }
        }

        public override void FromByteArray(byte[] data)
        {
            base.FromByteArray(data);
            // Byte 7 is reserved and skipped when reading; ToByteArray writes it as 0.
            Channel = data[6];
            _hpaiControl.FromByteArray(data, 8);
        }

        public override void ToByteArray(byte[] data)
        {
            base.ToByteArray(data);
            data[6] = Channel;
            data[7] = 0; // reserved
            _hpaiControl.ToByteArray(data, 8);
        }

        public static bool IsOfType(byte[] data)
        {
            // The exact 16-byte length is tested first, so the && chain rejects shorter or longer
            // buffers before the header is read.
            return data.Length == (2 + 4 + 2 + 8) && IsValidHeader(data) && MakeUShort(data, 2) == (ushort)ServiceTypeId.ConnectionStateRequest;
        }

        public new ConnectionStateRequest Clone()
        {
            // Casts the copy produced by the Header base back to this type, so callers get the
            // typed message.
            return (ConnectionStateRequest)base.Clone();
        }
    }
}

namespace SdaClientProtocolProxies.KnxIp.KnxIpMessages
{
    public class ConnectionStateResponse : Header
    {
        public byte Channel;
        public ErrorCodes Status;

        public ConnectionStateResponse() : base(ServiceTypeId.ConnectionStateResponse)
        {
        }

        public override string ToString()
        {
            return $"ConStateResponse Ch# {Channel}, Status {Status}";
        }

        protected override int GetDefaultTotalLength()
        {
            return 2 + 4 + 2;
        }

        public override void FromByteArray(byte[] data)
        {
            base.FromByteArray(data);
            Channel = data[6];
            Status = (ErrorCodes)data[7];
        }

        public override void ToByteArray(byte[] data)
        {
            base.ToByteArray(data);
            data[6] = Channel;
            data[7] = (byte)Status;
        }

        public static bool IsOfType(byte[] data)
        {
            // 8 bytes: the 6-byte header plus channel and status; this response carries no
            // endpoint.
            return data.Length == 8 && IsValidHeader(data) && MakeUShort(data, 2) == (ushort)ServiceTypeId.ConnectionStateResponse;
        }
    }
}
