/*
 * Reads a KNX project archive, a zip that may be password protected and may hold nested zip
 * archives, and returns its group addresses with datapoint type and object size filled in.
 * ReadArchive hands each entry to ProcessArchiveEntry, which sorts it by file name: 0.xml gives
 * group addresses and device instances, project.xml the group address style, files whose names
 * start with "m-" the communication objects of one application program, and hardware.xml the links
 * from hardware to application programs. Nested zip entries are read recursively into the same
 * collections. Only after the whole archive has been read does
 * AttachManufactuerTypeInformationToGroupAddresses join these collections, so the order of entries
 * inside the archive does not affect matching.
 */
using System;
using System.Linq;
using System.IO;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;

using log4net;

using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces;
using Selsatia.Sollemex.Universal.Logging;

using SharpCompress.Archives;
using SharpCompress.Archives.Zip;
using SharpCompress.Readers;
using ReaderOptions = SharpCompress.Readers.ReaderOptions;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.KnxImport
{
    internal class KnxProjReader20 : IKnxProjReader
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(KnxProjReader20));

        private const string DatapointTypeAttribute = "DatapointType";
        private const string IdAttribute = "Id";
        private const string RefIdAttribute = "RefId";
        private const string ObjectSizeAttribute = "ObjectSize";

        private readonly string knxProj;

        /// <summary>
        /// Set only as a side effect of GetGroupAddresses, and only when a project.xml entry is
        /// found; until then it keeps the enum's default value.
        /// </summary>
        public GroupAddressStyleEnum GroupAddressStyle { get; private set; }


        public KnxProjReader20(string knxProjFile)
        {
            knxProj = knxProjFile;
        }

        /// <summary>
        /// Each call reopens the file and builds fresh collections, so nothing is cached between
        /// calls; the same password is also used for every nested archive.
        /// </summary>
        public IList<KnxProjGroupAddress> GetGroupAddresses(string password = "")
        {
            using (var knxProjFilestream = File.Open(knxProj, FileMode.Open, FileAccess.Read))
            {
                var communicationObjects = new ComposedCommunicationObjectRefCollection();
                var hardware2Programs = new Hardware2ProgramCollection();
                var groupAddresses = new List<KnxProjGroupAddress>();
                var deviceInstances = new DeviceInstanceCollection();
                ReadArchive(knxProjFilestream, groupAddresses, deviceInstances, communicationObjects, hardware2Programs, password);
                // Enrichment has to come after ReadArchive, because 0.xml, hardware.xml and the
                // "m-" files can appear in any order, and the join needs all of them complete.
                AttachManufactuerTypeInformationToGroupAddresses(groupAddresses, deviceInstances, communicationObjects, hardware2Programs);
                return groupAddresses;
            }
        }

        /// <summary>
        /// One forward pass over 0.xml: everything inside a GroupAddresses element is handed to
        /// ReadGroupAddresses, and each DeviceInstance element, at any depth, becomes one
        /// DeviceInstance.
        /// </summary>
        private static void ReadGroupAddressesAndDeviceInstances(XmlReader entryXmlReader, ICollection<KnxProjGroupAddress>
            groupAddresses, DeviceInstanceCollection deviceInstances)
        {
            while (entryXmlReader.Read())
            {
                if (entryXmlReader.NodeType == XmlNodeType.Element && entryXmlReader.LocalName == "GroupAddresses")
                {
                    // The subtree reader limits the inner loop to this element; when it is
                    // disposed, the outer reader is left on the element's end tag and goes on from
                    // there.
                    using (var subTreeReader = entryXmlReader.ReadSubtree())
                    {
                        ReadGroupAddresses(subTreeReader, groupAddresses);
                    }
                }
                else
                {
                    if (entryXmlReader.NodeType == XmlNodeType.Element && entryXmlReader.LocalName == "DeviceInstance")
                    {
                        ReadDeviceInstance(entryXmlReader, deviceInstances);
                    }
                }
            }
        }

        private static void ReadGroupAddresses(XmlReader entryXmlReader, ICollection<KnxProjGroupAddress> groupAddresses)
        {
            while (entryXmlReader.Read())
            {
                if (entryXmlReader.NodeType == XmlNodeType.Element && entryXmlReader.LocalName == "GroupAddress")
                {
                    // Addresses whose Security attribute is "on", in any letter case, are left
                    // out; a missing attribute gives null and the address is kept.
                    var secure = entryXmlReader.GetAttribute("Security");
                    if (secure?.ToLowerInvariant() != "on")
                    {
                        // The Address attribute is the raw 16-bit number; a missing attribute
                        // turns into an empty string, which XmlConvert rejects with a
                        // FormatException that ends the whole read.
                        groupAddresses.Add(new KnxProjGroupAddress(entryXmlReader.GetAttribute(IdAttribute),
                                                                   entryXmlReader.GetAttribute("Name"),
                                                                   entryXmlReader.GetAttribute("Description"),
                                                                   XmlConvert.ToUInt16(entryXmlReader.GetAttribute("Address") ?? string.Empty))
                                               {
                                                   // This may be null here;
                                                   // AttachManufactuerTypeInformationToGroupAddresses
                                                   // later fills a null value from device and
                                                   // application program data.
                                                   DatapointTypeRefId = entryXmlReader.GetAttribute(DatapointTypeAttribute)
                                               });
                    }
                }
            }
        }

        private static void ReadDeviceInstance(XmlReader entryXmlReader, DeviceInstanceCollection deviceInstances)
        {
            var deviceInstance = new DeviceInstance();
            // The attribute has to be read while the reader still sits on the DeviceInstance
            // element, before ReadSubtree moves it into the children.
            deviceInstance.SetHardware2ProgramRefId(entryXmlReader.GetAttribute("Hardware2ProgramRefId"));

            using (var subTreeReader = entryXmlReader.ReadSubtree())
            {
                // This replaces the device's connector list rather than appending to it, so each
                // device holds exactly the refs found in its own subtree.
                deviceInstance.AddComObjectInstanceRef(GetComObjectInstanceRefs(subTreeReader));
            }
            deviceInstances.Add(deviceInstance);
        }

        private static IEnumerable<ComObjectInstanceRef> GetComObjectInstanceRefs(XmlReader entryXmlReader)
        {
            IList<ComObjectInstanceRef> assignedComObjectInstanceReferences = new List<ComObjectInstanceRef>();

            while (entryXmlReader.Read())
            {
                if (entryXmlReader.NodeType == XmlNodeType.Element &&
                    entryXmlReader.LocalName == "ComObjectInstanceRef")
                {
                    // Loading the subtree into an XElement reads all attributes at once and moves
                    // the reader past the element.
                    var element = XElement.Load(entryXmlReader.ReadSubtree());
                    string refId = (string) element.Attribute(RefIdAttribute);
                    string links = (string) element.Attribute("Links");
                    string datapointType = (string) element.Attribute(DatapointTypeAttribute);

                    // Refs without a Links attribute connect to no group address and are dropped,
                    // since they could never match in GetByGroupAddressId.
                    if (!string.IsNullOrEmpty(links))
                    {
                        assignedComObjectInstanceReferences.Add(new ComObjectInstanceRef
                                                                {
                                                                    RefId = new ComObjectInstanceRefId(refId),
                                                                    DatapointType = datapointType,
                                                                    Links = links.Split(' ').ToDictionary(link => link, link => link)
                                                                });
                    }
                }
            }

            return assignedComObjectInstanceReferences;
        }

        /// <summary>
        /// Returns the style of the first ProjectInformation element whose GroupAddressStyle
        /// parses; parsing ignores case, and Enum.TryParse also accepts a numeric string.
        /// </summary>
        private static GroupAddressStyleEnum ReadGroupAddressStyle(XmlReader projectXmlReader)
        {
            while (projectXmlReader.Read())
            {
                if (projectXmlReader.NodeType == XmlNodeType.Element &&
                    projectXmlReader.LocalName == "ProjectInformation")
                {
                    if (Enum.TryParse(projectXmlReader.GetAttribute("GroupAddressStyle"), true, out GroupAddressStyleEnum groupAddressStyle))
                    {
                        return groupAddressStyle;
                    }
                }
            }

            // Reached when no ProjectInformation element has a style that parses; the exception
            // ends GetGroupAddresses.
            throw new Exception("Unknown knx proj structure found.");
        }

        /// <summary>
        /// Gives one pair for each ApplicationProgramRef inside a Hardware2Program, so hardware
        /// with several programs yields several pairs with the same Hardware2ProgramId.
        /// </summary>
        private static IEnumerable<Hardware2Program> ReadHardWare2Programs(XmlReader entryXmlReader)
        {
            IList<Hardware2Program> hardware2Programs = new List<Hardware2Program>();
            while (entryXmlReader.Read())
            {
                if (entryXmlReader.NodeType == XmlNodeType.Element &&
                    entryXmlReader.LocalName == "Hardware2Program")
                {
                    // The Id is read before entering the subtree, because the children being
                    // looked at are ApplicationProgramRef elements, not the Hardware2Program
                    // element itself.
                    var hardware2ProgramId = entryXmlReader.GetAttribute(IdAttribute);
                    using (var subTreeReader = entryXmlReader.ReadSubtree())
                    {
                        while (subTreeReader.Read())
                        {
                            if (entryXmlReader.NodeType == XmlNodeType.Element &&
                                entryXmlReader.LocalName == "ApplicationProgramRef")
                            {
                                var applicationProgramRefId = entryXmlReader.GetAttribute(RefIdAttribute);
                                hardware2Programs.Add(new Hardware2Program
                                                      {
                                                          Hardware2ProgramId = hardware2ProgramId,
                                                          ApplicationProgramRefId = applicationProgramRefId
                                                      });
                            }
                        }
                    }
                }
            }

            return hardware2Programs;
        }

        /// <summary>
        /// Collects one "m-" file: the application program Id, its ComObject definitions and its
        /// ComObjectRef refinements. If a file holds several ApplicationProgram elements, the last
        /// Id read wins.
        /// </summary>
        private static KnxProjCommunicationRefCollection ReadCommunicationObjectInfos(XmlReader entryXmlReader)
        {
            var projCommunicationObjectCollection = new KnxProjCommunicationRefCollection();

            while (entryXmlReader.Read())
            {
                if (entryXmlReader.NodeType == XmlNodeType.Element &&
                    entryXmlReader.LocalName == "ApplicationProgram")
                {
                    projCommunicationObjectCollection.Id = entryXmlReader.GetAttribute(IdAttribute);
                }
                else if (entryXmlReader.NodeType == XmlNodeType.Element &&
                         entryXmlReader.LocalName == "ComObject")
                {
                    projCommunicationObjectCollection.AddComObject(new KnxProjCommunicationObject(entryXmlReader.GetAttribute(IdAttribute),
                                                                               entryXmlReader.GetAttribute(DatapointTypeAttribute),
                                                                               entryXmlReader.GetAttribute(ObjectSizeAttribute)));
                }
                else if (entryXmlReader.NodeType == XmlNodeType.Element &&
                         entryXmlReader.LocalName == "ComObjectRef")
                {
                    var element = XElement.Load(entryXmlReader.ReadSubtree());
                    string refId = (string) element.Attribute(RefIdAttribute);
                    string id = (string) element.Attribute(IdAttribute);
                    string datapointType = (string) element.Attribute(DatapointTypeAttribute);
                    string objectSize = (string) element.Attribute(ObjectSizeAttribute);

                    // AddRef throws on a second ComObjectRef with the same Id within one file.
                    projCommunicationObjectCollection.AddRef(new KnxProjCommunicationRef(id, datapointType, refId, objectSize));
                }
            }

            return projCommunicationObjectCollection;
        }

        /// <summary>
        /// For example "P" and "O-1_R-1" give "P_O-1_R-1", the form used for ComObjectRef ids
        /// inside the application program collection.
        /// </summary>
        private static string ConcatComObjectRefId(string applicationProgramRefId, string deviceInstanceComObjectInstanceRefId)
        {
            return applicationProgramRefId + "_" + deviceInstanceComObjectInstanceRefId;
        }

        /// <summary>
        /// Called recursively for nested zip entries, with the same password and the same result
        /// collections, so entries from every level are merged.
        /// </summary>
        private void ReadArchive(Stream knxProjFileStream, List<KnxProjGroupAddress> groupAddresses, DeviceInstanceCollection deviceInstances, ComposedCommunicationObjectRefCollection communicationObjects, Hardware2ProgramCollection hardware2Programs, string password = "")
        {
            var readerOptions = new ReaderOptions()
            {
                Password = password
            };

            using (var archive = ZipArchive.Open(knxProjFileStream, readerOptions))
            {
                foreach (var archiveEntry in archive.Entries)
                {
                    ProcessArchiveEntry(archiveEntry, groupAddresses, deviceInstances, communicationObjects, hardware2Programs, password);
                }
            }
        }

        private void ProcessArchiveEntry(IArchiveEntry archiveEntry, List<KnxProjGroupAddress> groupAddresses, DeviceInstanceCollection deviceInstances, ComposedCommunicationObjectRefCollection communicationObjects, Hardware2ProgramCollection hardware2Programs, string password = "")
        {
            // Only the file name decides how an entry is handled; its folder does not matter.
            // Entries that are neither .xml nor .zip are ignored.
            if (archiveEntry.Key.EndsWith(".xml", StringComparison.OrdinalIgnoreCase) || archiveEntry.Key.EndsWith(".zip", StringComparison.OrdinalIgnoreCase))
            {
                var entryName = Path.GetFileName(archiveEntry.Key).ToLowerInvariant();
                // The entry is copied into memory and rewound, so that both the XmlReader and a
                // nested ZipArchive can read it from the start.
                using (var stream = new MemoryStream())
                {
                    archiveEntry.WriteTo(stream);
                    stream.Position = 0;
                    using (XmlReader entryXmlReader = XmlReader.Create(stream))
                    {
                        // Names are already lower-cased, so "M-" files also match the "m-" branch.
                        if (entryName == "0.xml")
                        {
                            ReadGroupAddressesAndDeviceInstances(entryXmlReader, groupAddresses, deviceInstances);
                        }
                        else if (entryName == "project.xml")
                        {
                            GroupAddressStyle = ReadGroupAddressStyle(entryXmlReader);
                        }
                        else if (entryName.StartsWith("m-", StringComparison.Ordinal))
                        {
                            // Collections are keyed by application program Id, and adding a second
                            // file with the same Id throws.
                            communicationObjects.Add(ReadCommunicationObjectInfos(entryXmlReader));
                        }
                        else if (entryName == "hardware.xml")
                        {
                            hardware2Programs.AddRange(ReadHardWare2Programs(entryXmlReader));
                        }
                        else if (entryName.EndsWith(".zip"))
                        {
                            // Failures inside a nested archive, for example a wrong password, are
                            // logged and swallowed, so the other entries are still read; anything
                            // added before the failure stays in the collections.
                            try
                            {
                                ReadArchive(stream, groupAddresses, deviceInstances, communicationObjects, hardware2Programs, password);
                            }
                            catch (Exception e)
                            {
                                Log.Warn($"KnxProjReader cannot access file {entryName} in proj {entryName}. {e.Message}");
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For each group address, this finds the first device whose connector links the address.
        /// It takes that connector's datapoint type if the address had none, then maps the device's
        /// Hardware2Program id to an application program and looks up the matching ComObjectRef.
        /// Precedence works like this: if the address has no type, the connector has "DPST-1-1" and
        /// the com object has "DPT-1", the result is "DPST-1-1".
        /// </summary>
        private void AttachManufactuerTypeInformationToGroupAddresses(IEnumerable<KnxProjGroupAddress> addresses,
                                                                      DeviceInstanceCollection deviceInstanceList,
                                                                      ComposedCommunicationObjectRefCollection mergedCommunicationObjectList,
                                                                      Hardware2ProgramCollection hardware2ProgramList)
        {
            foreach (var groupAddress in addresses)
            {
                var result = deviceInstanceList.GetByGroupAddressId(groupAddress.Id);
                if (result != null)
                {
                    groupAddress.DatapointTypeRefId = groupAddress.DatapointTypeRefId ?? result.ComObjectInstanceRefDatatype;

                    // Null when hardware.xml has no pair for this device, or when the device had
                    // no Hardware2ProgramRefId; the address then keeps only the connector-level
                    // data.
                    var applicationProgramRefId = hardware2ProgramList.GetApplicationProgramRefIdBy(result.Hardware2ProgramReferenceId);

                    if (applicationProgramRefId != null)
                    {
                        var comObjectRefId = ConcatComObjectRefId(applicationProgramRefId, result.GetComObjectInstanceRefId());
                        var communicationObject = mergedCommunicationObjectList.GetComObjectByRefId(applicationProgramRefId, comObjectRefId);
                        if (communicationObject != null)
                        {
                            // The com object's type is used only as a last fallback. ObjectSize,
                            // on the other hand, is always replaced by the com object's value,
                            // even if that value is null.
                            groupAddress.DatapointTypeRefId = groupAddress.DatapointTypeRefId ?? communicationObject.DatapointType;
                            groupAddress.ObjectSize = communicationObject.ObjectSize;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Splits a ComObjectInstanceRef id on '_' and rebuilds the shorter id that the application
        /// program uses for its ComObjectRef. Without SM or MD markers only the last two segments
        /// are kept, so "X_O-3_R-4" gives "O-3_R-4". "MD-1_M-2_O-3_R-4" gives "MD-1_O-3_R-4".
        /// "MD-1_MI-2_SM-3_O-4_R-5" gives "MD-1_SM-3_O-4_R-5". The submodule check is made before
        /// the module check, and an id with fewer than two segments causes an index error.
        /// </summary>
        internal class ComObjectInstanceRefId
        {
            private readonly Lazy<string[]> segments;
            private readonly Lazy<bool> isModule;
            private readonly Lazy<bool> isSubModule;

            public ComObjectInstanceRefId(string id)
            {
                // The split runs on first use, so a null id throws only when CreateComObjectRefId
                // is called, not here.
                this.segments = new Lazy<string[]>(() => id.Split('_'));
                this.isModule = new Lazy<bool>(HasModuleSegment);
                this.isSubModule = new Lazy<bool>(HasSubModuleSegment);
            }

            public string CreateComObjectRefId()
            {
                var segmentsLength = this.segments.Value.Length;
                if (this.isSubModule.Value)
                {
                    return this.segments.Value[0]
                            + "_"
                            + this.segments.Value[segmentsLength - 3]
                            + "_"
                            + this.segments.Value[segmentsLength - 2]
                            + "_"
                            + this.segments.Value[segmentsLength - 1];
                }
                else if (this.isModule.Value)
                {
                    return this.segments.Value[0]
                            + "_"
                            + this.segments.Value[segmentsLength - 2]
                            + "_"
                            + this.segments.Value[segmentsLength - 1];
                }
                else
                {
                    return this.segments.Value[segmentsLength - 2]
                            + "_"
                            + this.segments.Value[segmentsLength - 1];
                }
            }

            private bool HasSubModuleSegment()
            {
                var segmentsLength = this.segments.Value.Length;
                // The length guard keeps the third-from-last index from going negative; the
                // segment counts as a submodule when the text before its first '-' is exactly
                // "SM".
                return segmentsLength > 2 && this.segments.Value[segmentsLength - 3].Split('-')[0] == "SM";
            }

            private bool HasModuleSegment()
            {
                return this.segments.Value[0].Split('-')[0] == "MD";
            }
        }

        /// <summary>
        /// Holds one application program: ComObjects keyed by their Id, and ComObjectRefs keyed by
        /// their own Id.
        /// </summary>
        private class KnxProjCommunicationRefCollection
        {
            private readonly IDictionary<string, KnxProjCommunicationObject> knxProjCommunicationObjectDictionary = new Dictionary<string, KnxProjCommunicationObject>();
            private readonly IDictionary<string, KnxProjCommunicationRef> knxProjCommunicationObjectReferenceDictionary = new Dictionary<string, KnxProjCommunicationRef>();

            public string Id { get; set; }

            public void AddComObject(KnxProjCommunicationObject value)
            {
                // The first ComObject with a given Id is kept, and later duplicates are silently
                // dropped.
                if (!knxProjCommunicationObjectDictionary.ContainsKey(value.Id))
                {
                    knxProjCommunicationObjectDictionary.Add(value.Id, value);
                }
            }

            public void AddRef(KnxProjCommunicationRef value)
            {
                knxProjCommunicationObjectReferenceDictionary.Add(value.Id, value);
            }

            /// <summary>
            /// Returns the ref with null DatapointType and ObjectSize filled from the ComObject it
            /// refines. The stored ref is changed in place, so later lookups already see the merged
            /// values. If the ref points to a ComObject that is not in this file, the indexer
            /// throws KeyNotFoundException.
            /// </summary>
            public KnxProjCommunicationRef GetComObjectByRefId(string comObjectRefId)
            {
                if (knxProjCommunicationObjectReferenceDictionary.ContainsKey(comObjectRefId))
                {
                    var com = knxProjCommunicationObjectReferenceDictionary[comObjectRefId];
                    var comObject = knxProjCommunicationObjectDictionary[com.RefId];
                    if (com.DatapointType == null)
                    {
                        com.DatapointType = comObject.DatapointType;
                    }

                    if (com.ObjectSize == null)
                    {
                        com.ObjectSize = comObject.ObjectSize;
                    }

                    return com;
                }

                return null;
            }
        }

        private class DeviceInstanceCollection
        {
            private readonly List<DeviceInstance> list = new List<DeviceInstance>();

            public void Add(DeviceInstance deviceInstance)
            {
                list.Add(deviceInstance);
            }

            public DeviceInstanceQueryResult GetByGroupAddressId(string id)
            {
                // Only the part after the last '_' is matched against connector links; for example
                // "P-1_GA-12" gives "GA-12". Split always returns at least one element, so this is
                // never null for a non-null id.
                var groadAddressSuffix = id.Split(new [] { '_' }).LastOrDefault();
                foreach (var deviceInstance in list)
                {
                    var connector = deviceInstance.GetComObjectInstanceRefByGroupAddressSuffix(groadAddressSuffix);
                    if (connector != null)
                    {
                        return new DeviceInstanceQueryResult(deviceInstance, connector);
                    }
                }

                return null;
            }
        }

        private class DeviceInstanceQueryResult
        {
            public DeviceInstanceQueryResult(DeviceInstance deviceInstance, ComObjectInstanceRef comObjectInstanceRef)
            {
                this.DeviceInstance = deviceInstance;
                this.ComObjectInstanceRef = comObjectInstanceRef;
            }

            /// <summary>
            /// Null when the DeviceInstance element had no Hardware2ProgramRefId attribute.
            /// </summary>
            public string Hardware2ProgramReferenceId => this.DeviceInstance.Hardware2ProgramReferenceId.Value;

            public string ComObjectInstanceRefDatatype => this.ComObjectInstanceRef.DatapointType;

            private DeviceInstance DeviceInstance { get;  }

            private ComObjectInstanceRef ComObjectInstanceRef { get; }

            public string GetComObjectInstanceRefId()
            {
                return this.ComObjectInstanceRef.RefId.CreateComObjectRefId();
            }
        }

        private class ComposedCommunicationObjectRefCollection
        {
            /// <summary>
            /// Keyed by application program Id, which is also the id the join looks up through
            /// hardware.xml.
            /// </summary>
            private readonly IDictionary<string, KnxProjCommunicationRefCollection> list = new Dictionary<string, KnxProjCommunicationRefCollection>();

            public KnxProjCommunicationRef GetComObjectByRefId(string manufacturerkey, string comObjectRefId)
            {
                if (list.ContainsKey(manufacturerkey))
                {
                    return list[manufacturerkey].GetComObjectByRefId(comObjectRefId);
                }

                return null;
            }

            public void Add(KnxProjCommunicationRefCollection readCommunicationObjectInfos)
            {
                // Dictionary.Add throws on a duplicate Id, and also on a null Id, which happens
                // when an "m-" file has no ApplicationProgram element.
                list.Add(readCommunicationObjectInfos.Id, readCommunicationObjectInfos);
            }
        }

        private class Hardware2Program
        {
            internal string Hardware2ProgramId { get; set; }

            internal string ApplicationProgramRefId { get; set; }
        }

        private class Hardware2ProgramCollection
        {
            private readonly List<Hardware2Program> list = new List<Hardware2Program>();

            public void AddRange(IEnumerable<Hardware2Program> hardware2Program)
            {
                list.AddRange(hardware2Program);
            }

            public string GetApplicationProgramRefIdBy(string hardware2ProgramReferenceId)
            {
                // When several pairs share a Hardware2ProgramId, the first one read wins.
                var loadDataResult = list.FirstOrDefault(h2P => h2P.Hardware2ProgramId == hardware2ProgramReferenceId);
                return loadDataResult?.ApplicationProgramRefId;
            }
        }

        private class DeviceInstance
        {
            /// <summary>
            /// The wrapper is created eagerly, so SetHardware2ProgramRefId can assign Value without
            /// a null check.
            /// </summary>
            internal Hardware2ProgramRefId Hardware2ProgramReferenceId { get; } = new Hardware2ProgramRefId();

            /// <summary>
            /// Null until AddComObjectInstanceRef runs; ReadDeviceInstance always calls it before
            /// the device is added to a collection.
            /// </summary>
            private IList<ComObjectInstanceRef> Connectors { get; set; }

            internal void SetHardware2ProgramRefId(string value)
            {
                Hardware2ProgramReferenceId.Value = value;
            }

            internal void AddComObjectInstanceRef(IEnumerable<ComObjectInstanceRef> getComObjectInstanceRefs)
            {
                Connectors = new List<ComObjectInstanceRef>(getComObjectInstanceRefs);
            }

            internal ComObjectInstanceRef GetComObjectInstanceRefByGroupAddressSuffix(string groupAddressSuffix)
            {
                // Returns the first connector whose Links contains the suffix, or null if none
                // does.
                return Connectors.FirstOrDefault(c => c.Links.ContainsKey(groupAddressSuffix));
            }

            internal class Hardware2ProgramRefId
            {
                public string Value { get; set; }
            }
        }

        private class ComObjectInstanceRef
        {
            public ComObjectInstanceRefId RefId { get; set; }

            public IDictionary<string, string> Links { get; set; }

            public string DatapointType { get; set; }
        }

        private class KnxProjCommunicationObject
        {
            public KnxProjCommunicationObject(string id, string datapointtype, string objectSize)
            {
                this.Id = id;
                this.DatapointType = datapointtype;
                this.ObjectSize = objectSize;
            }

            public string Id { get; }

            public string DatapointType { get; set; }

            public string ObjectSize { get; set; }
        }

        /// <summary>
        /// Id is the ComObjectRef's own id, and RefId names the ComObject it refines; null fields
        /// are filled from that ComObject during lookup.
        /// </summary>
        private class KnxProjCommunicationRef : KnxProjCommunicationObject
        {
            public KnxProjCommunicationRef(string id, string datapointtype, string refId, string objectSize)
                : base(id, datapointtype, objectSize)
            {
                this.RefId = refId;
            }

            public string RefId { get; }
        }
    }
}
