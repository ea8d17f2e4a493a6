/*
 * Zone service for door communication lines. It adds a lookup of the main line among all zones of
 * that model type, matched by a fixed logical name.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Modules.DoorCommunication.Contracts.Models;
using Selsatia.Sollemex.Modules.DoorCommunication.Contracts.Services;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Types;
using System.Linq;
using Prism.Events;

namespace Selsatia.Sollemex.Modules.DoorCommunication.Services
{
    public class DcsLineService : ZoneService, IDcsLineService
    {
        /// <summary>
        /// Joins the enum value's name with "1", so the main line is the zone whose logical name is
        /// that name followed by 1.
        /// </summary>
        private readonly string dcsMainLineLogicalName = UiTypeEnum.DcsLine + 1.ToString();

        public DcsLineService(IRepositoryFactory repositoryFactory, ICurrentProjectProvider projectProvider, IEventAggregator eventAggregator) : base(repositoryFactory, projectProvider, eventAggregator)
        {
        }

        public IDcsLineModel GetMainLine()
        {
            // Yields null when no line has that name; SingleOrDefault throws if several do.
            return GetAllZones<IDcsLineModel>().SingleOrDefault(sam => sam.LogicalName.Equals(dcsMainLineLogicalName));
        }
    }
}
