using System;

namespace SdaClientProtocolProxies.KnxIp.KnxIpMessages
{
    /// <summary>
    /// Connection response data block: a length byte and a type byte, with the rest depending on
    /// the type.
    /// </summary>
    public abstract class CRD
    {
        public int StructureLength;
        public ConnectionType ConnectionType;

        public override string ToString()
        {
            return String.Format("CRID Type={0}", ConnectionType);
        }
        /// <summary>
        /// get the data from a byte array representation of this object
        /// </summary>
        /// <param name="data">byte array with this object's data</param>
        /// <param name="index">offset in byte array to be used and modified</param>
        public virtual void FromByteArray(byte[] data, int index)
        {
            StructureLength = data[index++];
            ConnectionType = (ConnectionType)data[index];
        }
        /// <summary>
        /// store this object's data into the specified byte array
        /// </summary>
        /// <param name="data">byte array to store data in</param>
        /// <param name="index">index in byte array to store data</param>
        public virtual void ToByteArray(byte[] data, int index)
        {
            data[index++] = (byte) StructureLength;
            data[index] = (byte) ConnectionType;
        }
    }


    public class CRDTunnel : CRD
    {
        public IndividualAddress KnxAddress;

        public CRDTunnel()
        {
            StructureLength = 4;
            ConnectionType = ConnectionType.TunnelConnection;
        }

        public override string ToString()
        {
            return String.Format("{0}, IA: {1}", base.ToString(), KnxAddress);
        }

        public override void FromByteArray(byte[] data, int index)
        {
            base.FromByteArray(data, index);
            // Skips length and type; the two-byte individual address follows.
            index += 2;
            KnxAddress = new IndividualAddress(Header.MakeUShort(data, index));
        }

        public override void ToByteArray(byte[] data, int index)
        {
            base.ToByteArray(data, index);
            index += 2;
            Header.SetUShort(KnxAddress.Address, data, index);
        }

        public static bool IsOfType(byte[] data, int index)
        {
            // Matches length 4 and type 4.
            return (data[index] == 4) && (data[index + 1] == 4);
        }
    }

    public class CRDMgmt : CRD
    {
        public CRDMgmt()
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
            // Matches length 2 and type 3; there is no tunnelling layer.
            return (data[index] == 2) && (data[index + 1] == 3);
        }
    }
}
