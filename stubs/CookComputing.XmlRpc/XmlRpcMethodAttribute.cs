// Stand-in for CookComputing.XmlRpc.XmlRpcMethodAttribute (XML-RPC.NET): names the remote method an interface method calls.
using System;

namespace CookComputing.XmlRpc
{
	[AttributeUsage(AttributeTargets.Method)]
	public class XmlRpcMethodAttribute : Attribute
	{
		public XmlRpcMethodAttribute(string method)
		{
			Method = method;
		}

		/// <summary>The name sent as methodName; the interface method's own name when empty.</summary>
		public string Method { get; }
	}
}
