// Stand-in for CookComputing.XmlRpc.XmlRpcFaultException (XML-RPC.NET): a fault the server answered instead of a result.
using System;
using System.Runtime.Serialization;

namespace CookComputing.XmlRpc
{
	/// <summary>Serializable, as the proxy hands it back through a remoting return message.</summary>
	[Serializable]
	public class XmlRpcFaultException : Exception
	{
		public XmlRpcFaultException(int faultCode, string faultString)
			: base("Server returned a fault exception: [" + faultString + "]")
		{
			FaultCode = faultCode;
			FaultString = faultString;
		}

		protected XmlRpcFaultException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			FaultCode = info.GetInt32(nameof(FaultCode));
			FaultString = info.GetString(nameof(FaultString));
		}

		public int FaultCode { get; }

		public string FaultString { get; }

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue(nameof(FaultCode), FaultCode);
			info.AddValue(nameof(FaultString), FaultString);
		}
	}
}
