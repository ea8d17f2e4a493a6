// Stand-in for Microsoft.Http (an old HTTP client library no registry serves): only the members
// that Selsatia.BaseSystem calls; each request is handed on to System.Net.HttpWebRequest.
using System;
using System.IO;
using System.Net;

namespace Microsoft.Http
{
	public class HttpClient : IDisposable
	{
		private readonly Uri baseAddress;

		public HttpClient(string baseAddress)
		{
			this.baseAddress = new Uri(baseAddress.EndsWith("/") ? baseAddress : baseAddress + "/");
			this.TransportSettings = new HttpWebRequestTransportSettings();
			this.DefaultHeaders = new RequestHeaders();
		}

		public HttpWebRequestTransportSettings TransportSettings { get; private set; }

		public RequestHeaders DefaultHeaders { get; private set; }

		public HttpResponseMessage Get(string uri)
		{
			return this.Send("GET", uri);
		}

		public HttpResponseMessage Delete(string uri)
		{
			return this.Send("DELETE", uri);
		}

		public void Dispose()
		{
		}

		private HttpResponseMessage Send(string method, string uri)
		{
			var request = (HttpWebRequest)WebRequest.Create(new Uri(this.baseAddress, uri));
			request.Method = method;
			request.Credentials = this.TransportSettings.Credentials;
			if (this.DefaultHeaders.Authorization != null)
			{
				request.Headers[HttpRequestHeader.Authorization] = this.DefaultHeaders.Authorization.ToString();
			}

			HttpWebResponse response;
			try
			{
				response = (HttpWebResponse)request.GetResponse();
			}
			catch (WebException e) when (e.Response != null)
			{
				response = (HttpWebResponse)e.Response;
			}

			using (response)
			using (var body = new MemoryStream())
			{
				response.GetResponseStream().CopyTo(body);
				return new HttpResponseMessage(response.StatusCode, new HttpContent(body.ToArray()));
			}
		}
	}

	public class HttpWebRequestTransportSettings
	{
		public ICredentials Credentials { get; set; }
	}

	public class RequestHeaders
	{
		public Headers.Credential Authorization { get; set; }
	}

	public class HttpContent
	{
		private readonly byte[] data;

		public HttpContent(byte[] data)
		{
			this.data = data;
		}

		public Stream ReadAsStream()
		{
			return new MemoryStream(this.data, false);
		}
	}

	public class HttpResponseMessage
	{
		public HttpResponseMessage(HttpStatusCode statusCode, HttpContent content)
		{
			this.StatusCode = statusCode;
			this.Content = content;
		}

		public HttpStatusCode StatusCode { get; private set; }

		public HttpContent Content { get; private set; }

		public HttpResponseMessage EnsureStatusIsSuccessful()
		{
			if ((int)this.StatusCode < 200 || (int)this.StatusCode > 299)
			{
				throw new ArgumentOutOfRangeException("StatusCode", this.StatusCode, "Unexpected status code");
			}
			return this;
		}

		public HttpResponseMessage EnsureStatusIs(HttpStatusCode expected)
		{
			if (this.StatusCode != expected)
			{
				throw new ArgumentOutOfRangeException("StatusCode", this.StatusCode, "Expected " + expected);
			}
			return this;
		}

		public HttpResponseMessage EnsureStatusIs(int expected)
		{
			return this.EnsureStatusIs((HttpStatusCode)expected);
		}
	}
}

namespace Microsoft.Http.Headers
{
	public class Credential
	{
		private readonly string value;

		private Credential(string value)
		{
			this.value = value;
		}

		public static Credential CreateBasic(string userName, string password)
		{
			return new Credential("Basic " + System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(userName + ":" + password)));
		}

		public override string ToString()
		{
			return this.value;
		}
	}
}
