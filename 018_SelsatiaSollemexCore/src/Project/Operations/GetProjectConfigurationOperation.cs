/*
 * Fetches a named configuration file from a device over HTTP and returns either its text or a
 * status code wrapped in a project configuration result. GetConfiguration resolves the device's
 * connection info, creates an HTTP client from its credentials, and asks GetFile for the file
 * under the device's project save URI, bounded by httpTimeout. A 200 response becomes a result
 * holding the body. Any other status, or an empty file name, ends as NotFound. Exceptions are
 * mapped to ConnectionException or None.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.Projects.Operations;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Http;

namespace Selsatia.Sollemex.Core.Project.Operations
{
	public class GetProjectConfigurationOperation : IGetProjectConfigurationOperation
	{
		private readonly Func<ICredentials, IHttpClientAsync> httpClientAsyncCreator;
		private readonly IDeviceResolver deviceResolver;
		/// <summary>
		/// Ten seconds (hours 0, minutes 0, seconds 10), passed to WithTimeoutAndException for each
		/// request.
		/// </summary>
		private readonly TimeSpan httpTimeout = new TimeSpan( 0, 0, 10 );
		private readonly string dcsrequestedconfigurationJson = "DcsRequestedConfiguration.json";

		public GetProjectConfigurationOperation(
			Func<ICredentials, IHttpClientAsync> httpClientAsyncCreator,
			IDeviceResolver deviceResolver )
		{
			this.httpClientAsyncCreator = httpClientAsyncCreator;
			this.deviceResolver = deviceResolver;
		}

		public async Task<IProjectConfigurationResult> GetConfiguration( string deviceId, CancellationToken cancellationToken, string fileName = null )
		{
			try
			{
				// Only null selects the default file. An empty string passes this check, is then
				// skipped by the next test, and the method returns NotFound without contacting the
				// device.
				if ( fileName == null )
					fileName = dcsrequestedconfigurationJson;
				if ( !string.IsNullOrEmpty( fileName ) )

				{
					IDeviceConnectionInfo deviceConnectionInfo = deviceResolver.GetDeviceConnectionInfo( deviceId );

					// The client is disposed when this block ends, so the body has to be read
					// inside it.
					using ( IHttpClientAsync httpClient = httpClientAsyncCreator( deviceConnectionInfo.Credentials ) )
					{
						HttpResponseMessage responseMessage = await GetFile( fileName, httpClient, deviceConnectionInfo, cancellationToken )
								.WithTimeoutAndException( httpTimeout )
								.ConfigureAwait( false );

						// Any other status, such as 404, leaves the block and reaches the NotFound
						// return at the end.
						if ( responseMessage.StatusCode == HttpStatusCode.OK )
						{
							var responseContent = await responseMessage.Content.ReadAsStringAsync().ConfigureAwait( false );
							return CreateResult( responseContent );
						}
					}
				}
			}
			catch ( AggregateException ae )
			{
				// Only the first inner exception is examined. A wrapped HttpRequestException
				// counts as a connection failure; any other inner exception yields None.
				if ( ae.InnerException is HttpRequestException )
				{
					return CreateResult( ImportedProjectStatus.ConnectionException );
				}
				else
				{
					return CreateResult( ImportedProjectStatus.None );
				}
			}
			catch ( HttpRequestException )
			{
				return CreateResult( ImportedProjectStatus.ConnectionException );
			}
			catch ( UriFormatException )
			{
				// Thrown by new Uri in GetFile when the save URI and file name do not form a valid
				// URI.
				return CreateResult( ImportedProjectStatus.ConnectionException );
			}
			catch ( Exception )
			{
				// Everything else ends as None, including the OperationCanceledException raised
				// when the cancellation token fires.
				return CreateResult( ImportedProjectStatus.None );
			}

			return CreateResult( ImportedProjectStatus.NotFound );
		}

		private IProjectConfigurationResult CreateResult( ImportedProjectStatus importStatus )
		{
			return new ProjectConfigurationResult( importStatus );
		}

		private IProjectConfigurationResult CreateResult( string response )
		{
			return new ProjectConfigurationResult( response );
		}

		private Task<HttpResponseMessage> GetFile( string urlSuffix, IHttpClientAsync httpClient, IDeviceConnectionInfo deviceConnectionInfo, CancellationToken cancellationToken )
		{
			// With ProjectSaveUri formatting as "base" and the default file name, the URI string
			// is "base/DcsRequestedConfiguration.json". RelativeOrAbsolute accepts the string even
			// when it is not absolute. ResponseHeadersRead lets the task complete once headers
			// arrive, so the body is read afterwards by the caller.
			Uri uri = new Uri( string.Format( "{0}/{1}", deviceConnectionInfo.ProjectSaveUri, urlSuffix ), UriKind.RelativeOrAbsolute );
			return httpClient.GetAsync( uri, HttpCompletionOption.ResponseHeadersRead, cancellationToken );
		}
	}
}
