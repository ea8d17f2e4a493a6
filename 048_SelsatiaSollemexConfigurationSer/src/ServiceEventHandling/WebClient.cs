/*
 * Adapts the framework WebClient to IWebClient through explicit interface members, each forwarding
 * straight to the inherited event, headers or method.
 */
using System.Net;

using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;

namespace Selsatia.Sollemex.ConfigurationServiceClient.ServiceEventHandling
{
	internal class WebClient : System.Net.WebClient, IWebClient
	{

		/// <summary>
		/// Handlers attached through the interface go onto the base class event, so they fire for
		/// any upload on this client.
		/// </summary>
		event UploadDataCompletedEventHandler IWebClient.UploadDataCompleted
		{
			add { UploadDataCompleted += value; }
			remove { UploadDataCompleted -= value; }
		}

		WebHeaderCollection IWebClient.Headers
		{
			get
			{
				return Headers;
			}
		}

		void IWebClient.UploadDataAsync(System.Uri uri, string post, byte[] getBytes)
		{
			UploadDataAsync(uri, post, getBytes);
		}

		void IWebClient.CancelAsync()
		{
			CancelAsync();
		}
	}
}
