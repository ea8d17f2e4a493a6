// Stand-in for CookComputing.XmlRpc.IXmlRpcProxy (XML-RPC.NET): the HTTP settings of a generated proxy.
using System.Net;

namespace CookComputing.XmlRpc
{
	public interface IXmlRpcProxy
	{
		string Url { get; set; }

		ICredentials Credentials { get; set; }

		/// <summary>Time-out of one call in milliseconds.</summary>
		int Timeout { get; set; }

		IWebProxy Proxy { get; set; }
	}
}
