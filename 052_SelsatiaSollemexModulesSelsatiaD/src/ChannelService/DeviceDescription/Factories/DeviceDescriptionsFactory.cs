/*
 * Turns three kinds of input (a path, an opened zip, or a list of XML documents) into an
 * IDeviceDescriptions source. That source returns only the documents that contain a
 * deviceDefinition element. Create<T> picks the source by the input's runtime type. A path is
 * opened as a zip through the injected IZipFile, and only entries starting with OBVOBEX and ending
 * in .xml are kept; an already opened zip keeps every .xml entry; a document list is passed
 * through unchanged. The zip-backed sources read their XML only while the result is enumerated, so
 * the archive must stay open until then; Dispose closes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.DeviceDescription;
using Selsatia.Sollemex.Universal.Interfaces.Helper;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.ChannelService.DeviceDescription.Factories
{
    public class DeviceDescriptionsFactory
    {
        public DeviceDescriptionsFactory(IZipFile zipFile)
        {
            this.zipFile = zipFile;
        }
        private readonly IZipFile zipFile;
        /// <summary>
        /// The type checks run in order: string, then IZipFile, then IEnumerable&lt;XDocument&gt;.
        /// Any other type gets null, and so does a null argument, because "is" is false for null.
        /// An object that is both a zip and a document list is treated as a zip.
        /// </summary>
        public IDeviceDescriptions Create<T>(T information)
        {
            if (information is string) return Create(information as string);
            if (information is IZipFile) return Create(information as IZipFile);
            if (information is IEnumerable<XDocument>) return Create(information as IEnumerable<XDocument>);
            return null;
        }
        private IDeviceDescriptions Create(string path)
        {
            // The injected zip helper opens the path inside the DeviceDescriptionPath constructor,
            // so an error opening the archive is thrown here, not later during enumeration.
            return new DeviceDescriptionPath(path, zipFile);
        }
        private IDeviceDescriptions Create(IZipFile zipfile)
        {
            // The returned source takes over the given zip: disposing it disposes the zip and
            // clears the reference.
            return new DeviceDescriptionZip(zipfile);
        }
        private IDeviceDescriptions Create(IEnumerable<XDocument> documents)
        {
            return new DeviceDescriptionFilesList(documents);
        }
        private class DeviceDescriptionFilesList : DeviceDescriptionsBase
        {
            private readonly IEnumerable<XDocument> documents;
            public DeviceDescriptionFilesList(IEnumerable<XDocument> documents)
            {
                this.documents = documents;
            }
            /// <summary>
            /// The documents are handed back as given; null entries are dropped later by
            /// SearchCriteria.Match.
            /// </summary>
            protected override IEnumerable<XDocument> Documents { get { return documents; } }
        }

        private abstract class DeviceDescriptionsBase : IDeviceDescriptions
        {
            /// <summary>
            /// Flag: Has Dispose already been called?
            /// </summary>
            private bool alreadyDisposed;

            protected abstract IEnumerable<XDocument> Documents { get; }

            /// <summary>
            /// Every call enumerates Documents again, so zip-backed sources list the entries and
            /// parse the XML again on each call.
            /// </summary>
            public IEnumerable<XDocument> GetDeviceDefinitionFile()
            {
                return Documents.Where(document => SearchCriteria.Match(document));
            }
            private static class SearchCriteria
            {
                /// <summary>
                /// A document matches when it is non-null and holds at least one deviceDefinition
                /// element at any depth. The name has no namespace, so an element of that name
                /// inside a namespace does not match.
                /// </summary>
                public static bool Match(XDocument document)
                {
                    if (document != null)
                    {
                        var element = document.Descendants("deviceDefinition").FirstOrDefault();
                        if (element != null) return true;
                    }
                    return false;
                }
            }
            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
            /// <summary>
            /// This only sets the flag. Subclasses release their own resources first and then call
            /// this base method.
            /// </summary>
            protected virtual void Dispose(bool isDisposing)
            {
                if (alreadyDisposed) return;
                alreadyDisposed = true;
            }
        }
        private abstract class DeviceDescriptionZipBase : DeviceDescriptionsBase
        {
            protected DeviceDescriptionZipBase(IFileAccess zipFile)
            {
                Zip = zipFile;
            }
            protected override IEnumerable<XDocument> Documents
            {
                // The matching entry list is built as soon as the property is read, but each entry
                // is parsed only as Select is enumerated.
                get { return GetMatchingZipEntries(Zip, Filter).Select(LoadXml); }
            }
            protected IFileAccess Zip { get; set; }
            protected abstract Predicate<string> Filter { get; }
            protected override void Dispose(bool isDisposing)
            {
                if (isDisposing && Zip != null)
                {
                    Zip.Dispose();
                    Zip = null;
                }
                base.Dispose(isDisposing);
            }
            /// <summary>
            /// The entry stream is closed after loading; the XDocument has already read the whole
            /// stream, so it stays usable.
            /// </summary>
            private static XDocument LoadXml(IFileAccessItem zipEntry)
            {
                using (var stream = zipEntry.Open())
                {
                    return XDocument.Load(stream);
                }
            }
            private IEnumerable<IFileAccessItem> GetMatchingZipEntries(IFileAccess zip, Predicate<string> filter)
            {
                var entries = zip.GetEntries(filter);
                // The entry sequence is turned into a list (or reused if it already is one), so
                // Any and the later enumeration do not query the archive twice.
                var materializedKids = entries as IList<IFileAccessItem> ?? entries.ToList();

                if (!materializedKids.Any()) return new List<IFileAccessItem>();

                return materializedKids;
            }

        }
        private class DeviceDescriptionZip : DeviceDescriptionZipBase
        {
            public DeviceDescriptionZip(IZipFile zipFile)
                : base(zipFile)
            {
            }
            protected override Predicate<string> Filter
            {
                get { return name => name.EndsWith(".xml", StringComparison.OrdinalIgnoreCase); }
            }
        }
        private class DeviceDescriptionPath : DeviceDescriptionZipBase
        {
            /// <summary>
            /// zip.Open(path) runs before the base constructor stores the result, so the opened
            /// archive becomes the Zip that Dispose later closes.
            /// </summary>
            public DeviceDescriptionPath(string path, IZipFile zip)
                : base(zip.Open(path))
            {
            }
            protected override Predicate<string> Filter
            {
                // The OBVOBEX prefix is case-sensitive and matched against the full entry name, so an
                // entry inside a folder only matches if its name still starts with OBVOBEX.
                get { return name => name.StartsWith("OBVOBEX") && name.EndsWith(".xml", StringComparison.OrdinalIgnoreCase); }
            }
        }
    }
}
