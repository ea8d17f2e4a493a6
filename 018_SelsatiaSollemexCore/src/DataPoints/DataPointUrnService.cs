/*
 * Builds a GDS data point URN for a model by walking from the model up through its parents and
 * joining their logical names under the urn:gds:dp prefix. GetUrn collects the names root-first
 * with CollectLogicalNamesWithinDataModel, then CreateUrnRepresentation formats them. A chain of
 * exactly four names has its first two joined by a dot, as physical and logical device. The nested
 * TemporaryDataPointUrnService changes only the formatting: for any other length it overwrites the
 * first name with the logical name of the first physical device.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;

namespace Selsatia.Sollemex.Core.DataPoints
{
    public class DataPointUrnService : IDataPointUrnService
    {
        /// <summary>
        /// Joins the physical and logical device names into one URN segment, e.g. "PD.LD".
        /// </summary>
        private const char DeviceSeparator = '.';
        private readonly IRepositoryFactory repositoryFactory;
        private readonly IUriLogicalAnalyser uriLogicalAnalyser;

        public DataPointUrnService(IRepositoryFactory repositoryFactory, IUriLogicalAnalyser uriLogicalAnalyser)
        {
            this.uriLogicalAnalyser = uriLogicalAnalyser;
            this.repositoryFactory = repositoryFactory;
        }

        public static string GdsUrnPrefix
        {
            get { return "urn:gds:dp"; }
        }

        public string GetUrn(IDataPointModel dataPointModel)
        {
            IList<string> urnBuilder = new List<string>();
            CollectLogicalNamesWithinDataModel(urnBuilder, dataPointModel);

            string urnRepresentation = CreateUrnRepresentation(urnBuilder);
            return urnRepresentation;
        }

        /// <summary>
        /// Appends urnSegments[startIndex] and urnSegments[startIndex + 1] around the dot and
        /// returns the index of the second one, so the caller must still increment once. Starting
        /// from 0 it returns 1, and the loop resumes at 2.
        /// </summary>
        protected static int AddPhysicalAndLogicalDevicesToUrn(IList<string> urnSegments, StringBuilder stringBuilder, int startIndex)
        {
            stringBuilder.Append(urnSegments[startIndex]);
            stringBuilder.Append(DeviceSeparator);
            stringBuilder.Append(urnSegments[++startIndex]);
            return startIndex;
        }

        /// <summary>
        /// Worked example: ["PD","LD","Ch","DP"] gives "urn:gds:dp:PD.LD:Ch:DP", three names
        /// ["A","B","C"] give "urn:gds:dp:A:B:C", and an empty list gives the bare prefix.
        /// </summary>
        protected virtual string CreateUrnRepresentation(IList<string> urnSegments)
        {
            StringBuilder defintionsUrnBuilder = new StringBuilder();
            defintionsUrnBuilder.Append(GdsUrnPrefix);

            int index = 0;
            if (IsPhysicalDeviceContained(urnSegments))
            {
                defintionsUrnBuilder.Append(':');
                index = AddPhysicalAndLogicalDevicesToUrn(urnSegments, defintionsUrnBuilder, index);
                index++;
            }

            while (index < urnSegments.Count)
            {
                defintionsUrnBuilder.Append(':');
                defintionsUrnBuilder.Append(urnSegments[index]);
                index++;
            }

            return defintionsUrnBuilder.ToString();
        }

        /// <summary>
        /// Only a count of exactly four is read as containing a physical device; three or five
        /// names are joined with colons only.
        /// </summary>
        protected bool IsPhysicalDeviceContained(IList<string> urnSegments)
        {
            return urnSegments.Count == 4;
        }

        /// <summary>
        /// Recurses to the parent first and adds the current name afterwards, so the list ends up
        /// ordered from root to leaf. Recursion stops at a null entity, which is reached when
        /// GetById returns nothing for a parent. Each level opens and disposes its own repository,
        /// including that final null level.
        /// </summary>
        private void CollectLogicalNamesWithinDataModel(IList<string> urnBuilder, IGdsObject currentEntity)
        {
            using (var repository = repositoryFactory.CreateRepository())
            {
                if (currentEntity == null)
                {
                    return;
                }
                IIdObject parentEntityUri = uriLogicalAnalyser.GetParentEntityUri(currentEntity as IServiceObject);
                IGdsObject parentEntity = repository.GetById<IGdsObject>(parentEntityUri);
                CollectLogicalNamesWithinDataModel(urnBuilder, parentEntity);
                urnBuilder.Add(currentEntity.LogicalName);
            }
        }

        public class TemporaryDataPointUrnService : DataPointUrnService
        {
            private readonly IAllDevicesCollectionProvider allDevices;

            public TemporaryDataPointUrnService(IRepositoryFactory repositoryFactory,
                IUriLogicalAnalyser uriLogicalAnalyser, IAllDevicesCollectionProvider allDevices)
                : base(repositoryFactory, uriLogicalAnalyser)
            {
                this.allDevices = allDevices;
            }

            protected override string CreateUrnRepresentation(IList<string> urnSegments)
            {
                StringBuilder defintionsUrnBuilder = new StringBuilder();
                defintionsUrnBuilder.Append(GdsUrnPrefix);

                int index = 0;
                if (IsPhysicalDeviceContained(urnSegments))
                {
                    defintionsUrnBuilder.Append(':');
                    index = AddPhysicalAndLogicalDevicesToUrn(urnSegments, defintionsUrnBuilder, index);
                    index++;
                }
                else
                {
                    // The first segment is replaced, not prepended, and the write goes into the
                    // caller's list. With ["X","Ch","DP"] and a first physical device "PD", the
                    // result is "urn:gds:dp:PD:Ch:DP". With no physical device the segment becomes
                    // empty, giving "urn:gds:dp::Ch:DP".
                    string logicalNameOfPhysicalDevice = GetLogicalNameOfPhysicalDevice();
                    urnSegments[0] = logicalNameOfPhysicalDevice;
                }

                while (index < urnSegments.Count)
                {
                    defintionsUrnBuilder.Append(':');
                    defintionsUrnBuilder.Append(urnSegments[index]);
                    index++;
                }

                return defintionsUrnBuilder.ToString();
            }

            private string GetLogicalNameOfPhysicalDevice()
            {
                IDeviceModel firstPhysicalDevice = allDevices.GetAllPhysicalDevices().FirstOrDefault();
                if (firstPhysicalDevice != null)
                {
                    return firstPhysicalDevice.LogicalName;
                }
                return string.Empty;
            }
        }
    }
}
