/*
 * Reads and writes the connection-request structures carried in a connect request, at an offset
 * the caller gives in a message buffer. Every form starts with a length byte and a connection-type
 * byte, which the base class handles. Each subclass calls the base first, then adds 2 to reach its
 * own fields. The static IsOfType checks peek at the same two bytes, so a parser can choose which
 * subclass to create before calling FromByteArray on it.
 */
namespace SdaClientProtocolProxies.KnxIp.KnxIpMessages
{
    public abstract class CRI
    {
        public int StructureLength;
        public ConnectionType ConnectionType;

        public override string ToString()
        {
            return string.Format("CRI Type: {0}", ConnectionType);
        }

        /// <summary>
        /// index is passed by value, so the increment here moves only the local copy, not the
        /// caller's offset. Subclasses therefore add 2 themselves to reach their fields.
        /// </summary>
        public virtual void FromByteArray(byte[] data, int index)
        {
            StructureLength = data[index++];
            ConnectionType = (ConnectionType) data[index];
        }

        public virtual void ToByteArray(byte[] data, int index)
        {
            data[index++] = (byte) StructureLength;
            data[index] = (byte) ConnectionType;
        }
    }


    /// <summary>
    /// Four-byte form: length, connection type, a layer byte, and one reserved byte that
    /// ToByteArray writes as 0 and FromByteArray does not read.
    /// </summary>
    public class CRITunnel : CRI
    {
        public KnxLayer Layer;

        public CRITunnel()
        {
            StructureLength = 4;
            ConnectionType = ConnectionType.TunnelConnection;
        }

        public override string ToString()
        {
            return string.Format("{0}, Layer: {1}", base.ToString(), Layer);
        }

        public override void FromByteArray(byte[] data, int index)
        {
            base.FromByteArray(data, index);
            index += 2;
            Layer = (KnxLayer) data[index];
        }

        public override void ToByteArray(byte[] data, int index)
        {
            base.ToByteArray(data, index);
            index += 2;
            data[index++] = (byte) Layer;
            data[index] = (byte) 0;
        }

        /// <summary>
        /// Matches the length byte 4 together with the second byte. The extended tunnel form shares
        /// that second byte and differs only by its length byte of 6.
        /// </summary>
        public static bool IsOfType(byte[] data, int index)
        {
            return data[index] == 0x04 && data[index + 1] == 0x04;
        }
    }

    /// <summary>
    /// Six-byte form: length, connection type, layer, a reserved byte, then a two-byte individual
    /// address at relative offsets 4 and 5. The address uses the byte order of Header.MakeUShort
    /// and SetUShort.
    /// </summary>
    public class CRITunnelExt : CRI
    {
        public KnxLayer Layer;
        public ushort IndividualAddress;

        public CRITunnelExt()
        {
            StructureLength = 6;
            ConnectionType = ConnectionType.TunnelConnection;
        }

        public override string ToString()
        {
            return string.Format("{0}, Layer: {1}, IA: {2}", base.ToString(), Layer, IndividualAddress);
        }

        public override void FromByteArray(byte[] data, int index)
        {
            base.FromByteArray(data, index);
            index += 2;
            Layer = (KnxLayer) data[index++];
            index++; // reserved
            IndividualAddress = Header.MakeUShort(data, index);
        }

        public override void ToByteArray(byte[] data, int index)
        {
            base.ToByteArray(data, index);
            index += 2;
            data[index++] = (byte) Layer;
            data[index++] = (byte) 0;
            Header.SetUShort(IndividualAddress, data, index);
        }

        public static bool IsOfType(byte[] data, int index)
        {
            return data[index] == 0x06 && data[index + 1] == 0x04;
        }
    }

    public class CRIMgmt : CRI
    {
        public CRIMgmt()
        {
            StructureLength = 2;
            ConnectionType = ConnectionType.DeviceMgmtConnection;
        }

        public override void FromByteArray(byte[] data, int index)
        {
            base.FromByteArray(data, index);
            // no tunneling layer
        }

        public static bool IsOfType(byte[] data, int index)
        {
            return data[index] == 0x02 && data[index + 1] == 0x03;
        }
    }
}
