/*
 * Exception raised by batch processing that carries, next to its message, the URL it was raised
 * for.
 */
namespace Selsatia.Service.Configuration.Service.Batch
{
  using System;

  public class BatchOperationException : Exception
  {
    public Uri Url { get; set; }

    public BatchOperationException(Uri url, string message)
      : base(message)
    {
      this.Url = url;
    }
  }
}
