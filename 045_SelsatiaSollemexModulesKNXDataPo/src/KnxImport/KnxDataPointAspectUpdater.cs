/*
 * Applies one group address's data to every data point that uses it during a KNX import. The
 * shared dictionary maps a group address value to devices, each paired with its data points.
 * Depending on the import options, each data point gets a rebuilt entity name, updated data type
 * details, or both. Each visited data point is then written back through the repository, and
 * counts of the changes are returned.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Interfaces.DataPoints;
using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;
using Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces;
using Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces.KnxImport;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.KnxImport
{
    public class KnxDataPointAspectUpdater : IKnxDataPointUpdater
    {
        private readonly IRepository repository;
        private readonly IKnxDataPointDictionary dataPoints;
        private readonly IDataPointModelFactory dataPointFactory;

        public KnxDataPointAspectUpdater(IRepository repository, IKnxDataPointDictionary dataPoints, IDataPointModelFactory dataPointFactory)
        {
            this.dataPointFactory = dataPointFactory;
            this.dataPoints = dataPoints;
            this.repository = repository;
        }

        public KnxDataPointAspectUpdateResult Update(IGroupAddressInformationModel groupAddressModel, IImportOptionsGa importOptions)
        {
            var importResult = new KnxDataPointAspectUpdateResult();

            // With null options, or with neither option set, nothing is touched and the new,
            // unchanged result object is returned.
            if (importOptions != null)
            {
                if (importOptions.ChangeNames || importOptions.ChangeDatapointTypes)
                {
                    // A group address that no data point uses is skipped.
                    if (dataPoints.ContainsKey(groupAddressModel.Value))
                    {
                        var devices = dataPoints[groupAddressModel.Value];

                        foreach (var device in devices)
                        {
                            foreach (var dataPoint in device.Value)
                            {
                                if (importOptions.ChangeNames)
                                {
                                    // The factory builds the name from the data point, the group
                                    // address and the device key. It is assigned and counted only
                                    // when it differs, so re-importing identical data adds nothing
                                    // to NamesChanged.
                                    var newName = dataPointFactory.UpdatedDataPointEntityName(dataPoint, groupAddressModel, device.Key);

                                    if (dataPoint.EntityName != newName)
                                    {
                                        dataPoint.EntityName = newName;
                                        importResult.NamesChanged += 1;
                                    }
                                }

                                if (importOptions.ChangeDatapointTypes)
                                {
                                    // This count rises for every data point processed while the
                                    // option is on, whether or not the update changed anything.
                                    dataPointFactory.UpdateDataPointByAddressInformation(dataPoint, groupAddressModel);
                                    importResult.DatapointTypesChanged += 1;
                                }

                                // Every visited data point is written back, including those whose
                                // name was unchanged.
                                repository.Update(dataPoint);
                            }
                        }
                    }
                }
            }
            return importResult;
        }
    }
}
