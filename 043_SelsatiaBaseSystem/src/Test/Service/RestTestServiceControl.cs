/*
 * Test control for a REST service that can only wipe its data: ClearPersistence sends DELETE to
 * the base URI with Basic credentials and expects 204 in reply, while start and stop always throw
 * NotSupportedException.
 */
using System;
using Microsoft.Http;

namespace Selsatia.BaseSystem.Test.Service
{
	public class RestTestServiceControl : IRemoteServiceControl
	{
		readonly string testBaseUri;

		public RestTestServiceControl(string testBaseUri)
		{
			if (testBaseUri == null)
			{
				throw new ArgumentNullException("testBaseUri");
			}

			this.testBaseUri = testBaseUri;
		}

		public void ClearPersistence()
		{
			// The client is disposed after the one request.
			using (var client = new HttpClient(this.testBaseUri))
			{
				client.DefaultHeaders.Authorization = global::Microsoft.Http.Headers.Credential.CreateBasic("test", "test");
				client.Delete(this.testBaseUri).EnsureStatusIs(204);
			}
		}

		public void StopService()
		{
			throw new NotSupportedException("Stopping the service is not supported.");
		}

		public void StartService()
		{
			throw new NotSupportedException("Starting the service is not supported.");
		}
	}
}
