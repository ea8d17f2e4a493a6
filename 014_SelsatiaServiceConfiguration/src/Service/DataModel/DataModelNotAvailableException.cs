/*
 * Exception that carries only a message, with no URL and no inner exception.
 */
using System;

namespace Selsatia.Service.Configuration.Service.DataModel
{
  public class DataModelNotAvailableException : Exception
  {
    public DataModelNotAvailableException(string message) : base(message)
    {
    }
  }
}
