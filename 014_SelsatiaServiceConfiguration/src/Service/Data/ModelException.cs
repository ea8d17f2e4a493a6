/*
 * Exception that carries the request URL that failed; the constructor refuses a null URL with
 * ArgumentNullException, and the two-argument form passes no inner exception.
 */
using System;

namespace Selsatia.Service.Configuration.Service.Data
{
  public class ModelException : Exception
  {
    public string RequestUrl { get; private set; }

    public ModelException(string requestUrl, string message, Exception innerException)
      : base(message, innerException)
    {
      if (requestUrl == null)
      {
        throw new ArgumentNullException("requestUrl");
      }

      RequestUrl = requestUrl;
    }

    public ModelException(string requestUrl, string message)
      : this(requestUrl, message, null)
    {
    }
  }
}
