/*
 * Sends a commissioning package to a device's configuration service and reports the outcome.
 * DownloadAsync refuses to start while already running, takes a pooled connection for the device,
 * and resolves the import URL, which also sets the HTTP client's credentials. It writes the
 * project and device name settings, optionally clears app data, and records the download time
 * through a repository. It then POSTs the input stream and maps the HTTP response to an
 * HttpClientResult. Progress goes 0, 33, 66, 100, and the connection is told DownloadStarted
 * before the request and DownloadCompleted with true or false after it.
 */
using Selsatia.Sollemex.Core;
using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Exceptions;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Core.Progress;
using Selsatia.Sollemex.Modules.Commissioning.Contracts;
using Selsatia.Sollemex.Modules.Commissioning.Interfaces;
using Selsatia.Sollemex.Universal.Http;
using Selsatia.Sollemex.Universal.Logging;
using log4net;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using ErrorLevel = Selsatia.Sollemex.Universal.Http.ErrorLevel;

namespace Selsatia.Sollemex.Modules.Commissioning.Models
{
	public class DownloadOperation : Progress, IDownloadOperation
	{
		#region Fields and Properties
		private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(DownloadOperation));
		private readonly IStatefulConnectionPool connectionPool;
		private readonly IDeviceResolver deviceResolver;
		private readonly IRepositoryFactory repositoryFactory;
        private readonly ICurrentProjectProvider currentProjectProvider;
		private IHttpClientAsync clientAsync;
        #endregion

        public DownloadOperation(IHttpClientAsync httpClientAsync, IStatefulConnectionPool connectionPool, IDeviceResolver deviceResolver, IRepositoryFactory repositoryFactory, ICurrentProjectProvider currentProjectProvider)
        {
            this.deviceResolver = deviceResolver;
            this.repositoryFactory = repositoryFactory;
            this.currentProjectProvider = currentProjectProvider;
			this.clientAsync = httpClientAsync;
			this.connectionPool = connectionPool;
		}

		public async Task<HttpClientResult> DownloadAsync(ICommissioningItemModel model, Stream input, CancellationToken cancellationToken)
		{
			// A second call while a download is running throws before any connection is taken.
			if (IsRunning)
			{
				throw new Exception("Download is already running");
			}

			var connection = connectionPool.GetConnection(model.Device.DeviceId);
			try
			{
				// GetServiceUrl runs before InitProgress; if it throws, the catch still reports
				// DownloadCompleted(false) and the finally block sets Value to 100.
				var serviceUrl = GetServiceUrl(model.Device.DeviceId);
				InitProgress();

                connection.SetDeviceConfig("Project", currentProjectProvider.GetCurrentProjectId().Id, 20);
                connection.SetDeviceConfig("DeviceName", model.Device.LogicalName, 20);

				// SingleOrDefault throws when more than one parameter has the key AppDataReset,
				// which fails the download.
				var appDataResetParameter = model.Parameters.SingleOrDefault(x => x.Key.Equals("AppDataReset"));
				var appDataResetValue = appDataResetParameter.Value;
				// The reset runs only when the parameter is present, not empty (null), and converts
				// to true. Convert.ToBoolean throws on other text than "True" or "False", and that
				// ends the download through the catch.
				if (!string.IsNullOrEmpty(appDataResetValue) && Convert.ToBoolean(appDataResetValue))
				{
					connection.ClearAppData();
				}

				connection.DownloadStarted();
				Value = 33;
				// The timestamp is taken in UTC and saved before the request is sent, so it is
				// stored even when the transfer later fails.
				model.LastDownload = DateTime.UtcNow;
				using (var repository = this.repositoryFactory.CreateRepository())
				{
					repository.Update(model);
					repository.SaveChanges("DeviceDownloaded", false, new LocalizationElement(((IDeviceBase)model.Device).EntityName, false));
				}
				Value = 66;
				// After this check the repository changes are already saved; cancellation from
				// here on only affects the HTTP send.
				cancellationToken.ThrowIfCancellationRequested();

                var queryResponseMessage = await DownloadAsyncInternal(serviceUrl, input, cancellationToken);

				// HTTP error statuses do not throw here; they come back as an Error result, and
				// DownloadCompleted still receives true.
				var result = HandleResponseMessage(model, serviceUrl, queryResponseMessage);
				connection.DownloadCompleted(true);
				return result;
			}
			catch (Exception e)
			{
				LogException(model, e);
				// On failure DownloadCompleted is called once, with false.
				connection.DownloadCompleted(false);
				throw;
			}
			finally
			{
				// The finally block runs after the catch, so Value ends at 100 and IsRunning is
				// false on failure as well.
				FinishDownloadOperation();
			}
		}

		/// <summary>
		/// Because the client field is set to null, a later DownloadAsync on this instance fails
		/// when it sets credentials or sends.
		/// </summary>
		public void Dispose()
		{
			clientAsync.Dispose();
			clientAsync = null;
			FinishDownloadOperation();
		}

	    private Task<HttpResponseMessage> DownloadAsyncInternal(Uri serviceUrl, Stream inputStream, CancellationToken cancellationToken)
		{
			var request = new HttpRequestMessage(HttpMethod.Post, serviceUrl);
			// The caller's stream becomes the raw request body, read from its current position.
			request.Content = new StreamContent(inputStream);
			request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
			// With ResponseContentRead, the returned task completes only after the response body
			// has been read as well as the headers.
			var responseMessage = clientAsync.SendAsync(request, HttpCompletionOption.ResponseContentRead, cancellationToken);
			return responseMessage;
		}

		private void FinishDownloadOperation()
		{
			this.Value = 100;
			this.IsRunning = false;
		}

		private void InitProgress()
		{
			this.Value = 0;
			this.IsRunning = true;
		}

		private HttpClientResult HandleResponseMessage(ICommissioningItemModel model, Uri serviceUrl, HttpResponseMessage response)
		{
			// For 2xx statuses other than 202, the parameterless result is returned unchanged.
			var result = new HttpClientResult();
            var httpBody = GetHttpBody(response);
			// For example, 404 and 302 both fall outside the 2xx range and give an Error result,
			// 202 Accepted gives a Warning, and 200 or 204 count as success.
			if (!IsResponseOk(response))
			{
				LogHttpResponse("Commissioning download returned error!", model, serviceUrl, response.StatusCode, httpBody);
				result = new HttpClientResult(ErrorLevel.Error, httpBody);
			}
			else if (response.StatusCode == HttpStatusCode.Accepted)
			{
				LogHttpResponse("Commissioning download returned warning!", model, serviceUrl, response.StatusCode, httpBody);
				result = new HttpClientResult(ErrorLevel.Warning, httpBody);
			}
			else
			{
				LogHttpResponse("Commissioning download successful", model, serviceUrl, response.StatusCode);
			}

			return result;
		}

		private void LogHttpResponse(string text, ICommissioningItemModel model, Uri serviceUrl, HttpStatusCode statusCode)
		{
		    Log.InfoFormat("{0} ({1} {2})[{3},{4},{5}]", text, (int)statusCode, statusCode, model.Device.MacAddress, model.Device.DeviceId, serviceUrl);
		}

	    private void LogHttpResponse(string text, ICommissioningItemModel model, Uri serviceUrl, HttpStatusCode statusCode, string httpBody)
		{
		    Log.InfoFormat("{0} ({1} {2})[{3},{4},{5}, HTTP body={6}]", text, (int)statusCode, statusCode, model.Device.MacAddress, model.Device.DeviceId, serviceUrl, httpBody);
		}

		private void LogException(ICommissioningItemModel model, Exception exception)
		{
		    Log.Info($"[{model.Device.MacAddress},{model.Device.DeviceId}]", exception);
		}

	    private string GetHttpBody(HttpResponseMessage response)
	    {
            if (response.Content != null)
            {
                // The body is read for every status, although only the error and warning branches
                // log it.
                return response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
            }

	        return string.Empty;
	    }

	    private bool IsResponseOk(HttpResponseMessage response)
		{
			const int firstOkStatusCode = 200;
		    const int firstErrorStatusCode = 300;
            // The range is half-open: 200 through 299 pass, so any 1xx or 3xx status also counts
            // as an error.
            return (int)response.StatusCode >= firstOkStatusCode && (int)response.StatusCode < firstErrorStatusCode;
		}

		private Uri GetServiceUrl(string deviceId)
		{
			string deviceUrl;
			try
			{
				var connectionInfo = this.deviceResolver.GetDeviceConnectionInfo(deviceId);
				// Setting the credentials here is a side effect that applies them to the POST sent
				// later on the same client.
				deviceUrl = connectionInfo.ConfigurationServiceUrl.ToString();
                clientAsync.Credentials = connectionInfo.Credentials;
            }
			catch (DeviceResolverException)
			{
				// When the device cannot be resolved, the result is the relative URI
				// /operations/import, and the client's credentials are left unchanged.
				deviceUrl = string.Empty;
			}

			return new Uri($"{deviceUrl}/operations/import", UriKind.RelativeOrAbsolute);
		}
	}
}
