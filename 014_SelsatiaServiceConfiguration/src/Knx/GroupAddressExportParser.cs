using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Selsatia.Service.Configuration.Knx
{
    internal class GroupAddressExportParser
    {
        /// <summary>
        /// Parses a GroupAddress export file and returns the group address collection.
        /// </summary>
        /// <param name="extension">File extension of the stream</param>
        /// <param name="stream">Datastream which should be parsed.</param>
        /// <returns>A collection of group addresses</returns>
        /// <exception cref="ArgumentException">Is thrown if the extension is neither *.xml nor *.csv</exception>
        public IEnumerable<GroupAddress> GetGroupAddresses(String extension, Stream stream)
        {
            // The extension must include the leading dot and is compared case-insensitively. For
            // example, ".XML" is accepted, but "xml" throws.
            if (extension.ToLower() == ".xml")
            {
                return new XmlGroupAddressReader(XmlReader.Create(stream));    
            }

            if (extension.ToLower() == ".csv")
            {
                // The true argument turns on byte-order-mark detection for the CSV stream's
                // encoding.
                return new CsvGroupAddressReader(new StreamReader(stream, true));
            }

            // The extension is passed as the exception's parameter name, not as part of the
            // message.
            throw new ArgumentException("Extension is not allowed.", extension);
        }
    }
}
