/*
 * Web client abstraction that uploads data asynchronously, exposes request headers, reports
 * completion through an event and can cancel.
 */
using System;
using System.Net;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Interfaces
{
    public interface IWebClient : IDisposable
    {
        event UploadDataCompletedEventHandler UploadDataCompleted;

        WebHeaderCollection Headers { get; }

        void UploadDataAsync(Uri uri, string post, byte[] getBytes);

        void CancelAsync();
    }
}
