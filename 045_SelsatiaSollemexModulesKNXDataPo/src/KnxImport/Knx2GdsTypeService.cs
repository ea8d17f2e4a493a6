/*
 * Maps KNX datapoint type strings such as "9.001" or "9.x" to type-info entries kept in an
 * injected dictionary, which is filled lazily the first time it is read while empty. Setup first
 * builds one entry for each type mapping whose main type exists in the KNX master data. It then
 * adds every master-data subtype that no mapping names, giving it the values of its main type's
 * "N.x" mapping. After that the entries are re-added in order of main type number. The public
 * lookups search that dictionary by key, by Id, by KNX string or by size, and fall back from a
 * subtype Id to its "N.x" main-type entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;
using Selsatia.Sollemex.Modules.KNXDataPoint.Helper;
using Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.KnxImport
{
    public class Knx2GdsTypeService : IKnx2GdsTypeMapper
    {
        /// <summary>
        /// Key of the entry that GetDefaultDatapointType returns; GetDefaultDatapointType throws if
        /// no entry has this key.
        /// </summary>
        private const string DefaultDataPointType = "1.x";

        /// <summary>
        /// Matches both "9.x" and "9.001" and captures the main number, so "9.001" yields "9".
        /// </summary>
        private static readonly Regex MainOrSubTypeKnxDpt = new Regex(@"^(?<main>\d+).[0-9x]+$");
        private static readonly Regex MainTypeKnxDpt = new Regex(@"^(?<main>\d+).[x]+$");
        private static readonly Regex SubTypeKnxDpt = new Regex(@"^(?<main>\d+).(?<sub>\d+)$");
        /// <summary>
        /// Matches master-data subtype Ids such as "DPST-9-1", capturing main 9 and sub 1.
        /// </summary>
        private static readonly Regex SubTypeId = new Regex(@"^DPST-(?<main>\d+)-(?<sub>\d+)$");

        private readonly IDictionary<string, IKnxDataPointTypeInfo> typeAssignment;
        private readonly IDataSizeConverter sizeConverter;
        private IPackageDefinitionProvider packageDefinitionProvider;

        public Knx2GdsTypeService(IDictionary<string, IKnxDataPointTypeInfo> typeAssignment, IDataSizeConverter sizeConverter, IPackageDefinitionProvider buildInDefinitions)
        {
            packageDefinitionProvider = buildInDefinitions;
            this.typeAssignment = typeAssignment;
            this.sizeConverter = sizeConverter;
        }

        /// <summary>
        /// Runs setup and sorting only when the dictionary is empty, so a dictionary passed in with
        /// entries is used as it stands. A setup that adds nothing runs again on the next read.
        /// </summary>
        private IDictionary<string, IKnxDataPointTypeInfo> TypeAssignment
        {
            get
            {
                if (!typeAssignment.Any())
                {
                    SetupTypeAssignment();
                    SortTypeAssigment();
                }

                return typeAssignment;
            }
        }

        public IKnxDataPointTypeInfo GetDatapointTypeById(string knxDataPointTypeId)
        {
            // Only the first space-separated token is used, so "DPST-1-1 DPST-1-2" is looked up as
            // "DPST-1-1". A null argument gives a null token, which no lookup step matches, so the
            // result is null.
            string firstId = knxDataPointTypeId?.Split(' ').First();
            IKnxDataPointTypeInfo result = TypeAssignment.Values.FirstOrDefault(t => t.Id == firstId);

            if (result != null && !IsDeprecated(result))
            {
                return result;
            }

            // A subtype Id with no entry of its own falls back to its main type: "DPST-9-20" is
            // looked up under "9.x".
            result = GetMainTypeForId(firstId);

            if (result != null && !IsDeprecated(result))
            {
                return result;
            }

            return null;
        }

        public IKnxDataPointTypeInfo GetDefaultDatapointTypeBySize(int datasize)
        {
            // Takes the first default entry with this bit size in dictionary order. That order
            // follows the main-number sort, so the lowest main type of that size comes first.
            IKnxDataPointTypeInfo datapointTypeInfo = TypeAssignment.FirstOrDefault(t => t.Value.SizeInBit == datasize && t.Value.IsDefault).Value;

            if (datapointTypeInfo != null)
            {
                if (!IsDeprecated(datapointTypeInfo))
                {
                    return datapointTypeInfo;
                }

                return GetMainTypeForId(datapointTypeInfo.Id);
            }

            return null;
        }

        public ICollection<IKnxDataPointTypeInfo> GetAllKnxDatapointsFromMap()
        {
            return TypeAssignment.Values.Where(knxDataPointTypeInfo => !IsDeprecated(knxDataPointTypeInfo)).ToList();
        }

        public IKnxDataPointTypeInfo GetDatapointTypeByKnxDpt(string knxdpt)
        {
            if (!TypeAssignment.ContainsKey(knxdpt) || IsDeprecated(TypeAssignment[knxdpt]))
            {
                return null;
            }

            return TypeAssignment[knxdpt];
        }

        public string GetDefaultDatapointTypeRefIdByObjectSize(string objectSize)
        {
            // The object size string is turned into a bit count by the injected converter. The
            // result is the Id, such as "DPST-1-1" or "DPT-1", not the dictionary key.
            int dataSizeInBit = sizeConverter.ConvertToInt(objectSize);
            var knxDataPointTypeInfo = GetDefaultDatapointTypeBySize(dataSizeInBit);

            if (knxDataPointTypeInfo == null)
            {
                return null;
            }

            return knxDataPointTypeInfo.Id;
        }

        public IKnxDataPointTypeInfo GetDefaultDatapointType()
        {
            return TypeAssignment.First(t => t.Key == DefaultDataPointType).Value;
        }

        public IKnxDataPointTypeInfo GetDatapointTypeByKnxString(string newDataTypeKnxString)
        {
            return TypeAssignment.Values.FirstOrDefault(dpinfo => dpinfo.DataTypeKnxString == newDataTypeKnxString);
        }

        private static string SubTypeIdAsDpt(string knxTypeId)
        {
            Match matchSubTypeId = SubTypeId.Match(knxTypeId);
            // Pads the subtype number to three digits, so "DPST-9-1" becomes "9.001". int.Parse
            // also drops any leading zeros before padding.
            return $"{matchSubTypeId.Groups["main"]}.{int.Parse(matchSubTypeId.Groups["sub"].Value):D3}";
        }

        private static string DptAsSubTypeId(string knxDpt)
        {
            Match matchKnxDpt = SubTypeKnxDpt.Match(knxDpt);
            // Reverses SubTypeIdAsDpt by dropping leading zeros: "9.001" becomes "DPST-9-1", which
            // is the form master data uses.
            return $"DPST-{matchKnxDpt.Groups["main"]}-{int.Parse(matchKnxDpt.Groups["sub"].Value)}";
        }

        private static string DptAsMainTypeId(string knxDpt)
        {
            Match matchKnxDpt = MainOrSubTypeKnxDpt.Match(knxDpt);
            // Keeps only the main number, so "9.001" and "9.x" both become "DPT-9".
            return $"DPT-{matchKnxDpt.Groups["main"]}";
        }

        private static string GetMainTypeId(string knxDpt)
        {
            Match matchKnxDpt = MainOrSubTypeKnxDpt.Match(knxDpt);
            if (matchKnxDpt.Success)
            {
                return matchKnxDpt.Groups["main"].Value;
            }

            return null;
        }

        private bool IsDeprecated(IKnxDataPointTypeInfo knxDataPointTypeInfo)
        {
            return false;
        }

        private IKnxDataPointTypeInfo GetMainTypeForId(string knxDataPointTypeId)
        {
            if (knxDataPointTypeId != null)
            {
                Match matchSubTypeId = SubTypeId.Match(knxDataPointTypeId);

                if (matchSubTypeId.Success)
                {
                    string idMainType = $"{matchSubTypeId.Groups["main"].Value}.x";

                    if (TypeAssignment.ContainsKey(idMainType))
                    {
                        IKnxDataPointTypeInfo mainTypeDescription = TypeAssignment[idMainType];

                        if (!IsDeprecated(mainTypeDescription))
                        {
                            return mainTypeDescription;
                        }
                    }
                }
            }

            return null;
        }

        private void SetupTypeAssignment()
        {
            // Both the type mappings and the master data are created fresh here and are dropped
            // once setup ends.
            var knx2GdsTypeMapper = new Knx2GdsTypeMapper.Knx2GdsTypeMappingsFactory().Create();
            var masterData = new KnxMasterData.KnxMasterDataFactory().Create();

            foreach (var mapping in knx2GdsTypeMapper.GetAllTypeMappings())
            {

                // A mapping whose main type is missing from master data gets no entry.
                var mainType = masterData.GetDatapointType(DptAsMainTypeId(mapping.Value.DataTypeKnx));

                if (mainType == null)
                {
                    continue;
                }

                // Null for main-type mappings and for subtypes that master data does not know. The
                // Get* helpers then fall back to the main type's Id, name, text and default flag.
                KnxMasterData.DataPointSubType subType = GetSubType(mapping.Value, masterData);

                IKnxDataPointTypeInfo typeInfo = new KnxDataPointTypeInfo(
                    mapping.Value.DataTypeKnx,
                    mapping.Value.DataPointUrn,
                    mapping.Value.Min,
                    mapping.Value.Max,
                    mapping.Value.Resolution,
                    mapping.Value.Unit,
                    mapping.Value.MaxLen,
                    mapping.Value.Format,
                    IsSubType(mapping.Value.DataTypeKnx),
                    GetId(mainType, subType),
                    GetName(mainType, subType),
                    GetText(mainType, subType),
                    mainType.SizeInBit,
                    GetIsDefault(mainType, subType));

                // Add throws on a duplicate key, so each mapping must have a distinct DataTypeKnx.
                typeAssignment.Add(mapping.Value.DataTypeKnx, typeInfo);
            }


            // Holds the master-data Id of every subtype added by the first pass, such as "9.001"
            // giving "DPST-9-1". The second pass skips these, which keeps its Add calls from
            // repeating a key. The list is built once, before the second pass starts.
            var existingKnxSubTypeIds =
                typeAssignment.Where(dpi => IsSubType(dpi.Key)).Select(dpi => DptAsSubTypeId(dpi.Key)).ToList();

            // Only "N.x" mappings can supply values for subtypes that are not listed.
            foreach (var knx2GdsMainType in knx2GdsTypeMapper.GetAllTypeMappings().Where(kvp => IsMainType(kvp.Key)).Select(kvp => kvp.Value))
            {
                var mainType = masterData.GetDatapointType(DptAsMainTypeId(knx2GdsMainType.DataTypeKnx));

                if (mainType == null)
                {
                    continue;
                }

                // Selects master-data subtypes of the same main number: "DPST-9-1" becomes
                // "9.001", whose main number "9" matches "9.x".
                foreach (var subType in masterData.GetSubTypes()
                    .Where(st => GetMainTypeId(SubTypeIdAsDpt(st.Id)) == GetMainTypeId(knx2GdsMainType.DataTypeKnx))
                    .Where(dpst => !existingKnxSubTypeIds.Contains(dpst.Id))
                    .ToList())
                {
                    // The key comes from the master-data Id in "N.SSS" form, and the entry is
                    // marked as a subtype.
                    var dpt = SubTypeIdAsDpt(subType.Id);
                    IKnxDataPointTypeInfo typeInfo = new KnxDataPointTypeInfo(
                        dpt,
                        knx2GdsMainType.DataPointUrn,
                        knx2GdsMainType.Min,
                        knx2GdsMainType.Max,
                        knx2GdsMainType.Resolution,
                        knx2GdsMainType.Unit,
                        knx2GdsMainType.MaxLen,
                        knx2GdsMainType.Format,
                        true,
                        GetId(mainType, subType),
                        GetName(mainType, subType),
                        GetText(mainType, subType),
                        mainType.SizeInBit,
                        GetIsDefault(mainType, subType));

                    typeAssignment.Add(dpt, typeInfo);
                }
            }
        }

        private bool IsSubType(string knxDpt)
        {
            return SubTypeKnxDpt.Match(knxDpt).Success;
        }

        private bool IsMainType(string knxDpt)
        {
            return MainTypeKnxDpt.Match(knxDpt).Success;
        }

        private string GetValueTypeUrn(IDataPointDefinition dataPointDefinition)
        {
            if (dataPointDefinition == null)
            {
                return string.Empty;
            }

            return dataPointDefinition.Value.Urn;
        }

        private string GetSubTypeUrn(IDataPointDefinition dataPointDefinition)
        {
            if (dataPointDefinition == null)
            {
                return string.Empty;
            }

            return dataPointDefinition.Subtype.Urn ?? string.Empty;
        }

        private KnxMasterData.DataPointSubType GetSubType(Knx2GdsTypeMapper.Knx2GdsTypeMapping typeMapping, KnxMasterData masterData)
        {
            if (IsSubType(typeMapping.DataTypeKnx))
            {
                return masterData.GetDatapointSubtype(DptAsSubTypeId(typeMapping.DataTypeKnx));
            }

            return null;
        }

        /// <summary>
        /// GetId, GetName, GetText and GetIsDefault all prefer the subtype's value and use the main
        /// type's value only when no subtype was found.
        /// </summary>
        private string GetId(KnxMasterData.DataPointType mainType, KnxMasterData.DataPointSubType subType)
        {
            if (subType != null)
            {
                return subType.Id;
            }

            return mainType.Id;
        }

        private string GetName(KnxMasterData.DataPointType mainType, KnxMasterData.DataPointSubType subType)
        {
            if (subType != null)
            {
                return subType.Name;
            }

            return mainType.Name;
        }

        private string GetText(KnxMasterData.DataPointType mainType, KnxMasterData.DataPointSubType subType)
        {
            if (subType != null)
            {
                return subType.Text;
            }

            return mainType.Text;
        }

        private bool GetIsDefault(KnxMasterData.DataPointType mainType, KnxMasterData.DataPointSubType subType)
        {
            if (subType != null)
            {
                return subType.IsDefault;
            }

            return mainType.IsDefault;
        }

        private void SortTypeAssigment()
        {
            // Sorts by the numeric main type, so "10.x" comes after "9.x" rather than after "1.x".
            // OrderBy is stable, so entries with the same main number keep their insertion order.
            // A DataTypeKnx that does not match the main/sub pattern makes int.Parse throw.
            var sortedList = typeAssignment
                .OrderBy(kvp => int.Parse(GetMainTypeId(kvp.Value.DataTypeKnx)))
                .ToList();

            // Clearing and re-adding the entries is what keeps the sorted order for dictionaries
            // that enumerate in insertion order. The FirstOrDefault lookups above rely on that
            // order.
            typeAssignment.Clear();
            sortedList.ForEach(kvp => typeAssignment.Add(kvp.Key, kvp.Value));
        }
    }
}
