/*
 * Reads group addresses from a knxproj zip archive and resolves each one's datapoint type and
 * object size. ReadArchive walks every entry and recurses into nested zip entries. 0.xml yields
 * group addresses and the links from communication object instances to them, project.xml yields
 * the group address style, and files starting with m- yield communication object references
 * completed from their base objects. Only after the whole archive is read are the links filled
 * from those references and then applied to the group addresses, so the order of these entries in
 * the archive does not matter. GroupAddressStyle is meaningful only after GetGroupAddresses has
 * run.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Linq;

using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces;
using Selsatia.Sollemex.Universal.Logging;

using log4net;

using SharpCompress.Archives;
using SharpCompress.Archives.Zip;
using SharpCompress.Readers;
using ReaderOptions = SharpCompress.Readers.ReaderOptions;

using static System.Enum;
using static System.Linq.Enumerable;
using static System.Math;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.KnxImport
{
    public class KnxProjReader : IKnxProjReader
    {
        private const string DatapointTypeAttribute = "DatapointType";
        private const string IdAttribute = "Id";
        private const string RefIdAttribute = "RefId";
        private const string ObjectSizeAttribute = "ObjectSize";
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(KnxProjReader));
        /// <summary>
        /// Path of the knxproj file; it is opened again on each GetGroupAddresses call.
        /// </summary>
        private readonly string knxProj;

        public KnxProjReader(string knxProjFile)
        {
            knxProj = knxProjFile;
        }

        /// <summary>
        /// Set while reading project.xml; it keeps the enum default if no such entry is read.
        /// </summary>
        public GroupAddressStyleEnum GroupAddressStyle { get; private set; }

        public IList<KnxProjGroupAddress> GetGroupAddresses(string password = "")
        {
            // The file is opened read-only and stays open for the whole read.
            using (var knxProjFileStream = File.Open(knxProj, FileMode.Open, FileAccess.Read))
            {
                var applicationComObjects = new List<KnxProjCommunicationObject>();
                var knxProjGroupAddresses = new List<KnxProjGroupAddress>();
                var connectorInfos = new List<KnxProjConnector>();

                ReadArchive(knxProjFileStream, knxProjGroupAddresses, connectorInfos, applicationComObjects, password);

                // Order matters: connectors must take type and size from the communication objects
                // before those values are copied onto the group addresses.
                AssignCommunicationObjectsInfoToConnector(connectorInfos, applicationComObjects);
                AssignConnectorsInfoToGroupAddress(knxProjGroupAddresses, connectorInfos);

                return knxProjGroupAddresses;
            }
        }

        /// <summary>
        /// Scans 0.xml once. Each GroupAddresses element is handed to ReadGroupAddresses as a
        /// subtree. Each ComObjectInstanceRef becomes one connector per distinct group address it
        /// sends to or receives from.
        /// </summary>
        private static void ReadGroupAddressesAndConnectors(XmlReader entryXmlReader, ICollection<KnxProjGroupAddress> groupAddresses, ICollection<KnxProjConnector> connectors)
        {
            while (entryXmlReader.Read())
            {
                if (entryXmlReader.NodeType == XmlNodeType.Element && entryXmlReader.LocalName == "GroupAddresses")
                {
                    using (var groupAddressXmlReader = entryXmlReader.ReadSubtree())
                    {
                        ReadGroupAddresses(groupAddressXmlReader, groupAddresses);
                    }
                }
                else if (entryXmlReader.NodeType == XmlNodeType.Element && entryXmlReader.LocalName == "ComObjectInstanceRef")
                {
                    // Loading the subtree into an XElement moves the outer reader past the
                    // element, so the loop carries on after it.
                    var receiverInfo = XElement.Load(entryXmlReader.ReadSubtree());
                    var parentNs = receiverInfo.GetDefaultNamespace();
                    var communicationObjectRefId = (string)receiverInfo.Attribute(RefIdAttribute);
                    var datapointTypeRefId = (string)receiverInfo.Attribute(DatapointTypeAttribute);
                    // Send and Receive are matched in the element's default namespace; elements in
                    // any other namespace are ignored.
                    foreach (var connectedAdress in receiverInfo.Descendants().Where(xml => xml.Name == parentNs + "Send" || xml.Name == parentNs + "Receive"))
                    {
                        var groupAddressId = (string)connectedAdress.Attribute("GroupAddressRefId");
                        // Only the first ComObjectInstanceRef seen for a group address is kept, so
                        // that address takes its type and size from this first link only.
                        if (connectors.All(connectorInfo => connectorInfo.GroupAddressId != groupAddressId))
                            connectors.Add(new KnxProjConnector
                                           (groupAddressId, communicationObjectRefId, datapointTypeRefId));
                    }
                }
            }
        }

        /// <summary>
        /// Reads every GroupAddress under the given subtree and skips those whose Security
        /// attribute is on, in any letter case.
        /// </summary>
        private static void ReadGroupAddresses(XmlReader entryXmlReader, ICollection<KnxProjGroupAddress> groupAddresses)
        {
            while (entryXmlReader.Read())
            {
                if (entryXmlReader.NodeType == XmlNodeType.Element && entryXmlReader.LocalName == "GroupAddress")
                {
                    if (entryXmlReader.GetAttribute("Security")?.ToLowerInvariant() != "on")
                    {
                        // The raw Address attribute must be a plain number such as 2049;
                        // XmlConvert.ToUInt16 throws for any other form.
                        groupAddresses.Add(new KnxProjGroupAddress(entryXmlReader.GetAttribute(IdAttribute),
                                                                   entryXmlReader.GetAttribute("Name"),
                                                                   entryXmlReader.GetAttribute("Description"),
                                                                   XmlConvert.ToUInt16(entryXmlReader.GetAttribute("Address") ?? string.Empty))
                        {
                            // The address's own DatapointType is only a starting value; a
                            // connector applied later may replace it.
                            DatapointTypeRefId = entryXmlReader.GetAttribute(DatapointTypeAttribute)
                        });
                    }
                }
            }
        }

        /// <summary>
        /// From one m- file, collects the ComObject definitions and the ComObjectRef entries. Only
        /// the refs are returned, after each missing type and size has been filled from the
        /// ComObject named by the ref's RefId.
        /// </summary>
        private static IEnumerable<KnxProjCommunicationObject> ReadCommunicationObjectInfos(XmlReader entryXmlReader)
        {
            var applicationComObjects = new List<KnxProjCommunicationObject>();
            var comObjectRefs = new List<KnxProjCommunicationRef>();
            while (entryXmlReader.Read())
            {
                if (entryXmlReader.NodeType == XmlNodeType.Element && entryXmlReader.LocalName == "ComObject")
                {
                    applicationComObjects.Add(new KnxProjCommunicationObject(entryXmlReader.GetAttribute(IdAttribute),
                                                                             entryXmlReader.GetAttribute(DatapointTypeAttribute),
                                                                             entryXmlReader.GetAttribute(ObjectSizeAttribute)));
                }
                else if (entryXmlReader.NodeType == XmlNodeType.Element && entryXmlReader.LocalName == "ComObjectRef")
                {
                    var comObjectInfo = XElement.Load(entryXmlReader.ReadSubtree());
                    var referenceId = (string)comObjectInfo.Attribute(RefIdAttribute);
                    var id = (string)comObjectInfo.Attribute(IdAttribute);
                    var datapointtype = (string)comObjectInfo.Attribute(DatapointTypeAttribute);
                    var objectSize = (string)comObjectInfo.Attribute(ObjectSizeAttribute);

                    comObjectRefs.Add(new KnxProjCommunicationRef(id, datapointtype, referenceId, objectSize));
                }
            }

            // Completion uses only the ComObjects of this same file, so each ref's target must be
            // defined here.
            ComplementComObjectData(comObjectRefs, applicationComObjects);

            // Connectors point at these refs' Ids through the ComObjectInstanceRef RefId, which is
            // why the refs and not the ComObjects are passed on.
            return comObjectRefs;
        }

        private static void ComplementComObjectData(IEnumerable<KnxProjCommunicationRef> comObjectRefs, IList<KnxProjCommunicationObject> applicationComObjects)
        {
            using (var comObjectRefIter = comObjectRefs.GetEnumerator())
            {
                while (comObjectRefIter.MoveNext())
                {
                    var comObjectRef = comObjectRefIter.Current;
                    // First throws when no ComObject has the ref's RefId. That ends the whole
                    // read, unless this file sits in a nested zip, whose failures are logged.
                    var applicationComObject = applicationComObjects.First(co => co.Id == comObjectRef.RefId);

                    // Values set on the ref win, and only null ones are inherited, so an empty
                    // attribute value is kept as it is.
                    if (comObjectRef.DatapointType == null)
                    {
                        comObjectRef.DatapointType = applicationComObject.DatapointType;
                    }

                    if (comObjectRef.ObjectSize == null)
                    {
                        comObjectRef.ObjectSize = applicationComObject.ObjectSize;
                    }
                }
            }
        }

        /// <summary>
        /// Copies each connector's data onto the group address it names; group addresses without a
        /// connector keep their own type and object size.
        /// </summary>
        private static void AssignConnectorsInfoToGroupAddress(IEnumerable<KnxProjGroupAddress> knxProjGroupAddresses, IList<KnxProjConnector> connectorInfos)
        {
            using (var groupAddressIter = knxProjGroupAddresses.GetEnumerator())
            {
                while (groupAddressIter.MoveNext())
                {
                    var knxProjGroupAddress = groupAddressIter.Current;
                    var connectorInfo = connectorInfos.FirstOrDefault(p => p.GroupAddressId == knxProjGroupAddress.Id);
                    if (connectorInfo != null)
                    {
                        // A non-empty connector type replaces the address's own type and is
                        // logged; an empty one leaves the address's type as it was.
                        if (!string.IsNullOrEmpty(connectorInfo.DatapointTypeRefId))
                        {
                            Log.Info($"Replacing {knxProjGroupAddress.DatapointTypeRefId} by {connectorInfo.DatapointTypeRefId} of {knxProjGroupAddress.Name} (address: {knxProjGroupAddress.Address})");
                            knxProjGroupAddress.DatapointTypeRefId = connectorInfo.DatapointTypeRefId;
                        }

                        // For a linked address, a type that is still missing becomes empty, and
                        // KnxProjImport's null-or-empty check then supplies a default from the
                        // object size.
                        if (knxProjGroupAddress.DatapointTypeRefId == null)
                        {
                            knxProjGroupAddress.DatapointTypeRefId = string.Empty;
                        }
                        // The object size is copied whether or not the connector has one, so it
                        // may be null.
                        knxProjGroupAddress.ObjectSize = connectorInfo.ObjectSize;
                    }
                }
            }
        }

        /// <summary>
        /// Fills each connector's missing type and size from the communication object reference
        /// named by its RefId; First throws if no m- file provided that reference.
        /// </summary>
        private static void AssignCommunicationObjectsInfoToConnector(IEnumerable<KnxProjConnector> connectorInfos,
                                                                      IList<KnxProjCommunicationObject> communicationObjects)
        {
            using (var connectorInfoIter = connectorInfos.GetEnumerator())
            {
                while (connectorInfoIter.MoveNext())
                {
                    var connectorInfo = connectorInfoIter.Current;
                    var communicationObject = communicationObjects.First(c => c.Id == connectorInfo.CommunicationObjectRefId);
                    if (connectorInfo.DatapointTypeRefId == null)
                    {
                        connectorInfo.DatapointTypeRefId = communicationObject.DatapointType;
                    }

                    if (connectorInfo.ObjectSize == null)
                    {
                        connectorInfo.ObjectSize = communicationObject.ObjectSize;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the style of the first ProjectInformation element whose GroupAddressStyle
        /// parses, ignoring case, as a GroupAddressStyleEnum name or number. It throws if none does
        /// by the end of the file.
        /// </summary>
        private static GroupAddressStyleEnum ReadGroupAddressStyle(XmlReader projectXmlReader)
        {
            while (projectXmlReader.Read())
            {
                if (projectXmlReader.NodeType == XmlNodeType.Element && projectXmlReader.LocalName == "ProjectInformation")
                {
                    if (TryParse(projectXmlReader.GetAttribute("GroupAddressStyle"), true, out GroupAddressStyleEnum groupAddressStyle))
                    {
                        return groupAddressStyle;
                    }
                }
            }
            throw new System.Exception("Unknown knx proj structure found.");
        }

        /// <summary>
        /// The same password is used at every archive level, nested zips included.
        /// </summary>
        private void ReadArchive(Stream knxProjFileStream, List<KnxProjGroupAddress> groupAddresses, List<KnxProjConnector> connectors, List<KnxProjCommunicationObject> communicationObjects, string password)
        {
            using (var knxFileArchive = ZipArchive.Open(knxProjFileStream, new ReaderOptions {Password = password}))
            {
                foreach (var archiveEntry in knxFileArchive.Entries)
                {
                    ProcessArchiveEntry(archiveEntry, groupAddresses, communicationObjects, connectors, password);
                }
            }
        }

        private void ProcessArchiveEntry(IArchiveEntry archiveEntry, List<KnxProjGroupAddress> groupAddresses, List<KnxProjCommunicationObject> communicationObjects, List<KnxProjConnector> connectors, string password = "")
        {
            // Only .xml and .zip entries are read; all other entries are skipped.
            if (archiveEntry.Key.EndsWith(".xml", System.StringComparison.OrdinalIgnoreCase) || archiveEntry.Key.EndsWith(".zip", System.StringComparison.OrdinalIgnoreCase))
            {
                // Matching uses the lower-cased file name alone, so the folder does not matter,
                // e.g. a/0.xml and 0.xml both match.
                var filename = Path.GetFileName(archiveEntry.Key).ToLowerInvariant();
                // Each entry is copied fully into memory and rewound so it can be parsed as XML or
                // reopened as a zip.
                using (Stream entryStream = new MemoryStream())
                {
                    archiveEntry.WriteTo(entryStream);
                    entryStream.Position = 0;
                    using (var entryXmlReader = XmlReader.Create(entryStream))
                    {
                        if (filename == "0.xml")
                        {
                            ReadGroupAddressesAndConnectors(entryXmlReader, groupAddresses, connectors);
                        }
                        else if (filename == "project.xml")
                        {
                            GroupAddressStyle = ReadGroupAddressStyle(entryXmlReader);
                        }
                        else if (filename.StartsWith("m-", System.StringComparison.Ordinal))
                        {
                            communicationObjects.AddRange(ReadCommunicationObjectInfos(entryXmlReader));
                        }
                        else if (filename.EndsWith(".zip"))
                        {
                            try
                            {
                                // A nested zip is read with the same password into the same lists.
                                // Any failure in it is logged and skipped so the rest of the outer
                                // archive is still read, and whatever it had already added stays
                                // in the lists.
                                ReadArchive(entryStream, groupAddresses, connectors, communicationObjects, password);
                            }
                            catch (System.Exception exception)
                            {
                                Log.Warn($"KnxProjReader cannot access file {filename} in proj {Path.GetFileName(knxProj)}. {exception.Message}");
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Links one group address to the communication object instance that sends to it or
        /// receives from it; type and size may be completed later.
        /// </summary>
        private class KnxProjConnector
        {
            public KnxProjConnector(string groupAddressId, string communicationObjectRefId, string datapointTypeRefId)
            {
                GroupAddressId = groupAddressId;
                CommunicationObjectRefId = communicationObjectRefId;
                DatapointTypeRefId = datapointTypeRefId;
            }

            public string GroupAddressId { get; }

            public string CommunicationObjectRefId { get; }

            public string DatapointTypeRefId { get; set; }

            public string ObjectSize { get; set; }
        }

        /// <summary>
        /// A ComObject from an m- file; type and size are settable so that refs and connectors can
        /// be completed from it.
        /// </summary>
        private class KnxProjCommunicationObject
        {
            public KnxProjCommunicationObject(string id, string datapointtype, string objectSize)
            {
                Id = id;
                DatapointType = datapointtype;
                ObjectSize = objectSize;
            }

            public string Id { get; }

            public string DatapointType { get; set; }

            public string ObjectSize { get; set; }
        }

        /// <summary>
        /// A ComObjectRef: its own Id plus RefId, the ComObject it refers to and inherits missing
        /// values from.
        /// </summary>
        private class KnxProjCommunicationRef : KnxProjCommunicationObject
        {
            public KnxProjCommunicationRef(string id, string datapointtype,
                string refId, string objectSize)
                : base(id, datapointtype, objectSize)
            {
                RefId = refId;
            }

            public string RefId { get; }
        }
    }
}
