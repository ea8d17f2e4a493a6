/*
 * Signals an invalid export file during a group address import; the file name serves as both the
 * exception message and FileName, with the underlying failure kept as the inner exception.
 */
using System;

namespace Selsatia.Sollemex.Universal.Exceptions
{
    public class InvalidExportFileImportGroupAddressesException : ImportGroupAddressesException
    {
        public InvalidExportFileImportGroupAddressesException(string fileName, Exception innerException) : base(fileName, innerException)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentException("Filename is null or empty");
            }

            FileName = fileName;
        }

        public string FileName { get; set; }
    }
}
