/*
 * Builds data point models from address information by handing the work to injected producers,
 * choosing the first producer that accepts a given address information or model type. Create loads
 * address information models by id through a repository, then passes them to CreateDpList.
 * CreateDpList groups them by runtime type and asks one producer per group. Template creation,
 * definition updates, entity name and data point updates go to a matching producer the same way. A
 * missing producer yields an empty result, null or default, except in UpdateByDefinition, which
 * throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Core.DataPoints.DAL
{
    public class DataPointModelFactory : IDataPointModelFactory
    {
        public DataPointModelFactory(IEnumerable<IDataPointProducer> creators, IRepositoryFactory repostoryFactory)
        {
            this.repostoryFactory = repostoryFactory;
            this.creators = creators;
        }

        public IEnumerable<T> Create<T>(IEnumerable<ISerializedEntity> addressInformations, IPhysicalDeviceModel physicalDevice) where T : class, IDataPointModel
        {
            using (var repository = repostoryFactory.CreateRepository())
            {
                // Ids that GetById cannot resolve come back null and are dropped. ToList runs
                // every lookup while the repository is still open, before the using block disposes
                // it.
                var addressInformationList = addressInformations
                    .Select(s => repository.GetById<IAddressInformationModel>(s.Id))
                    .Where(serviceObject => serviceObject != null)
                    .ToList();

                return CreateDpList<T>(addressInformationList, physicalDevice);
            }
        }

        public IEnumerable<T> CreateDpList<T>(IEnumerable<IAddressInformation> addressInformations, IPhysicalDeviceModel physicalDevice) where T : class, IDataPointModel
        {
            var dataPointList = new List<T>();
            // Grouping is by concrete type, so each group is matched to a producer once, using its
            // first element. For example, three items of two types lead to two producer calls. A
            // group whose type no producer accepts is skipped.
            var groupedByTypeAddressInformations = addressInformations.GroupBy(a => a.GetType());
            foreach (var addressInformationGroup in groupedByTypeAddressInformations)
            {
                var creator = FindProducer(addressInformationGroup.First());
                if (creator != null)
                {
                    dataPointList.AddRange(creator.Create<T>(addressInformationGroup, physicalDevice));
                }
            }
            return dataPointList;
        }

        public T CreateTemplate<T>(IPhysicalDeviceModel physicalDevice) where T : IDataPointModel
        {
            var producer = FindProducer<T>();
            if (producer != null)
            {
                return (T)producer.CreateTemplate(physicalDevice);
            }
            // Reached when no producer supports T; for reference types this returns null.
            return default(T);
        }

        public void UpdateByDefinition<T>(T model, IDataPointDefinition datapointDefinition) where T : IDataPointModel
        {
            var producer = FindProducer<T>();
            if (producer == null)
            {
                // Unlike the other update methods, a missing producer is treated as an error here
                // rather than ignored.
                throw new NotSupportedException(string.Format("No producer found for type [{0}]", model.GetType()));
            }
             
             producer.UpdateByDefiniton(model, datapointDefinition);
        }

        public string UpdatedDataPointEntityName(IDataPointModel dataPointModel, IAddressInformationModel addressInformationModel, IPhysicalDeviceModel physicalDevice)
        {
            var creator = FindProducer(addressInformationModel);
            if (creator != null)
            {
                return creator.UpdateDataPointEntityName(dataPointModel, addressInformationModel, physicalDevice);
            }
            // Null signals that no producer accepts this address information.
            return null;
        }

        public void UpdateDataPointByAddressInformation(IDataPointModel dataPointModel, IAddressInformationModel addressInformationModel)
        {
            var creator = FindProducer(addressInformationModel);
            if (creator != null)
            {
                creator.UpdateDataPointByAddressInformation(dataPointModel, addressInformationModel);
            }
        }

        private IDataPointProducer FindProducer(IAddressInformation addressInformationModel)
        {
            // When several producers match, the order of the injected sequence decides which one
            // wins.
            return creators.FirstOrDefault(c => c.CanCreateFrom(addressInformationModel));
        } 

        private IDataPointProducer FindProducer<T>() where T : IDataPointModel
        {
            return creators.FirstOrDefault(c => c.CanCreate<T>());
        }

        private readonly IEnumerable<IDataPointProducer> creators;
        private readonly IRepositoryFactory repostoryFactory;
    }
}
