// Stand-in for CookComputing.XmlRpc.XmlRpcProxyGen (XML-RPC.NET): makes an object for an XML-RPC interface whose
// methods send an XML-RPC methodCall by HTTP POST to the proxy's Url and return the methodResponse's value (or throw
// its fault as XmlRpcFaultException). The proxy also implements IXmlRpcProxy, which holds the HTTP settings.
// Values: string, int (i4/int), bool (boolean), double; a value without type element is a string.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Text;
using System.Xml.Linq;

namespace CookComputing.XmlRpc
{
	public static class XmlRpcProxyGen
	{
		/// <summary>An object implementing the interface type (and IXmlRpcProxy).</summary>
		public static object Create(Type itf)
		{
			return new XmlRpcRealProxy(itf).GetTransparentProxy();
		}

		private class XmlRpcRealProxy : RealProxy
		{
			private readonly Type itf;

			public XmlRpcRealProxy(Type itf)
				: base(itf)
			{
				this.itf = itf;
			}

			private string Url { get; set; }

			private ICredentials Credentials { get; set; }

			private int Timeout { get; set; } = 100000;

			private IWebProxy Proxy { get; set; }

			public override IMessage Invoke(IMessage msg)
			{
				var call = (IMethodCallMessage)msg;
				try
				{
					return new ReturnMessage(Dispatch((MethodInfo)call.MethodBase, call.InArgs), null, 0, call.LogicalCallContext, call);
				}
				catch (Exception exception)
				{
					return new ReturnMessage(exception, call);
				}
			}

			private object Dispatch(MethodInfo method, object[] args)
			{
				if (method.DeclaringType == typeof(IXmlRpcProxy))
				{
					return Setting(method.Name, args);
				}

				if (method.DeclaringType == typeof(object))
				{
					switch (method.Name)
					{
						case "Equals": return ReferenceEquals(GetTransparentProxy(), args[0]);
						case "GetHashCode": return GetHashCode();
						default: return "XmlRpcProxy " + Url;
					}
				}

				var response = Post(CreateCall(RemoteName(method), args));
				return ReadResponse(response, method.ReturnType);
			}

			private object Setting(string accessor, object[] args)
			{
				switch (accessor)
				{
					case "get_Url": return Url;
					case "set_Url": Url = (string)args[0]; return null;
					case "get_Credentials": return Credentials;
					case "set_Credentials": Credentials = (ICredentials)args[0]; return null;
					case "get_Timeout": return Timeout;
					case "set_Timeout": Timeout = (int)args[0]; return null;
					case "get_Proxy": return Proxy;
					case "set_Proxy": Proxy = (IWebProxy)args[0]; return null;
					default: throw new NotSupportedException(accessor);
				}
			}

			/// <summary>
			/// The XmlRpcMethod name of the method; a method without it (such as a base interface's one that the proxied
			/// interface declares anew with the attribute) takes the attribute of the same-named method of the interface.
			/// </summary>
			private string RemoteName(MethodInfo method)
			{
				var parameters = method.GetParameters().Select(p => p.ParameterType).ToArray();
				var attribute = method.GetCustomAttribute<XmlRpcMethodAttribute>()
					?? new[] { itf }.Concat(itf.GetInterfaces())
						.Select(type => type.GetMethod(method.Name, parameters))
						.Select(candidate => candidate?.GetCustomAttribute<XmlRpcMethodAttribute>())
						.FirstOrDefault(found => found != null);
				return string.IsNullOrEmpty(attribute?.Method) ? method.Name : attribute.Method;
			}

			private static string CreateCall(string methodName, object[] args)
			{
				var call = new XElement("methodCall",
					new XElement("methodName", methodName),
					new XElement("params", args.Select(arg => new XElement("param", new XElement("value", Value(arg))))));
				return new XDeclaration("1.0", "utf-8", null) + Environment.NewLine + call.ToString(SaveOptions.DisableFormatting);
			}

			private static XElement Value(object arg)
			{
				switch (arg)
				{
					case int number: return new XElement("i4", number.ToString(CultureInfo.InvariantCulture));
					case bool flag: return new XElement("boolean", flag ? "1" : "0");
					case double real: return new XElement("double", real.ToString("R", CultureInfo.InvariantCulture));
					default: return new XElement("string", arg?.ToString() ?? string.Empty);
				}
			}

			private string Post(string body)
			{
				var request = (HttpWebRequest)WebRequest.Create(Url);
				request.Method = "POST";
				request.ContentType = "text/xml";
				request.Credentials = Credentials;
				request.Timeout = Timeout;
				if (Proxy != null)
				{
					request.Proxy = Proxy;
				}

				var bytes = Encoding.UTF8.GetBytes(body);
				request.ContentLength = bytes.Length;
				using (var stream = request.GetRequestStream())
				{
					stream.Write(bytes, 0, bytes.Length);
				}

				using (var response = request.GetResponse())
				using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
				{
					return reader.ReadToEnd();
				}
			}

			private static object ReadResponse(string response, Type returnType)
			{
				var root = XDocument.Parse(response).Root;
				var fault = root?.Element("fault")?.Element("value");
				if (fault != null)
				{
					var members = fault.Descendants("member").ToDictionary(m => (string)m.Element("name"), m => m.Element("value"));
					throw new XmlRpcFaultException((int)Read(members["faultCode"], typeof(int)), (string)Read(members["faultString"], typeof(string)));
				}

				var value = root?.Element("params")?.Element("param")?.Element("value");
				if (returnType == typeof(void))
				{
					return null;
				}

				if (value == null)
				{
					throw new InvalidDataException("The XML-RPC response holds no value.");
				}

				return Read(value, returnType);
			}

			private static object Read(XElement value, Type type)
			{
				var typed = value.Elements().FirstOrDefault();
				var text = typed == null ? value.Value : typed.Value;
				if (type == typeof(int))
				{
					return int.Parse(text, CultureInfo.InvariantCulture);
				}

				if (type == typeof(bool))
				{
					return text == "1" || text.Equals("true", StringComparison.OrdinalIgnoreCase);
				}

				if (type == typeof(double))
				{
					return double.Parse(text, CultureInfo.InvariantCulture);
				}

				return text;
			}
		}
	}
}
