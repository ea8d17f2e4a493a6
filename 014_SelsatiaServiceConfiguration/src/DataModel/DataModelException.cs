/*
 * Exception for failed lookups or inconsistent data model XML, optionally wrapping an inner cause.
 */
using System;

namespace Selsatia.Service.Configuration.DataModel {

public class DataModelException : Exception {

    public DataModelException(string message) : base(message) {}

    public DataModelException(string message, Exception innerException) : base(message, innerException){}

}
}
