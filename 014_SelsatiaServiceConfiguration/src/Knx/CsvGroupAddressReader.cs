/*
 * Reads group addresses lazily from a CSV text stream. Enumeration first reads lines until one of
 * the supported CsvReader formats recognises a line, either as its header or as a data line it can
 * parse. It then feeds that line and each following line to the chosen reader and yields every
 * non-null GroupAddress. Enumeration stops at the end of the stream or at the first empty line. It
 * reads from the shared StreamReader, so each enumeration continues from that reader's current
 * position.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Selsatia.Service.Configuration.Knx
{
    internal class CsvGroupAddressReader : IEnumerable<GroupAddress>
    {
        private readonly StreamReader streamReader;
        /// <summary>
        /// Candidates are tried in this list order, so the first format whose header matches wins,
        /// or failing that, the first whose parser accepts the line. The same instances are kept
        /// across enumerations, so a separator or regex a reader cached earlier stays in force.
        /// </summary>
        private readonly IList<CsvReader> allSupportedReaders = new List<CsvReader> { new ThreeOneAddressCsvReader(), new OneNameThreeAddressCsvReader(), new TwoNameOneAddressCsvReader(), new OneNameOneAddressCsvReader() };

        /// <summary>
        /// Format chosen during enumeration; it stays null until some line has been recognised.
        /// </summary>
        private CsvReader internalCsvReader;

        public CsvGroupAddressReader(StreamReader streamReader)
        {
            this.streamReader = streamReader;
        }
        #region Implementation of IEnumerable

        public IEnumerator<GroupAddress> GetEnumerator()
        {
            String currentLine;

            // Retrieve the header, find delimeter and establish the regex evaluator for the whole document.
            do
            {
                currentLine = this.streamReader.ReadLine();
                // Lines no reader recognises are skipped. If the stream ends first,
                // internalCsvReader stays null and nothing is yielded.
                this.internalCsvReader = this.CreateInternalCsvReader(currentLine);
            }
            while (this.internalCsvReader == null && (streamReader.EndOfStream == false));

            if (this.internalCsvReader != null)
            {
                GroupAddress lastCreatedGroupAddress;

                while (true)
                {
                    // The recognised line is parsed too, so a data line picked by the fallback in
                    // CreateInternalCsvReader is not lost. A null result, as for a line without an
                    // address, is skipped.
                    lastCreatedGroupAddress = this.internalCsvReader.GetGroupAddress(currentLine);
                    if (lastCreatedGroupAddress != null)
                    {
                        yield return lastCreatedGroupAddress;
                    }

                    // ReadLine gives null at the end of the stream. An empty line also stops the
                    // loop, so data after a blank line is never read.
                    if (String.IsNullOrEmpty(currentLine = this.streamReader.ReadLine()))
                    {
                        break;
                    }
                }
            }
        }

        #endregion

        #region Implementation of IEnumerable

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion

        /// <summary>
        /// Picks a reader for one line by trying a header match first and then the first reader
        /// that can parse the line as an address. A null line matches no header and parses to null,
        /// so the result is then null.
        /// </summary>
        private CsvReader CreateInternalCsvReader(String firstline)
        {
            // IsHeaderLine lets each reader tried fix its separator from this line, even when that
            // reader is not chosen.
            CsvReader csvReader = this.allSupportedReaders.FirstOrDefault(readers => readers.IsHeaderLine(firstline));
            
            // The header line could be not a realy header line. In this case, the groupaddress description string does not match at all, 
            // so we must return a obvious CsvReader, e.g. "ThreeOneAddressCsvReader"
            if (csvReader == null)
            {
                csvReader = this.allSupportedReaders.FirstOrDefault(reader => reader.GetGroupAddress(firstline) != null);
            }

            return csvReader;
        }
    }
}
