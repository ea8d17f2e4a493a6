/*
 * Creates the default association between a new location and a door communication line.
 * CreateDefaultAssociation first tries the line already associated with the parent location.
 * Failing that, it falls back to the project's main line, read through the passed repository. It
 * then either hands the line it found to the line service to create the association or logs an
 * error. A missing line is logged and no exception is raised.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.User.Model;
using Selsatia.Sollemex.Modules.DoorCommunication.Contracts.Models;
using Selsatia.Sollemex.Modules.DoorCommunication.Contracts.Services;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Types;
using log4net;
using System.Linq;

namespace Selsatia.Sollemex.Modules.DoorCommunication.Services
{
    public class DcsLineServiceAddOn : IZoneServiceAddOn, IWeakEventListenerHost
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof (DcsLineServiceAddOn));
        private readonly IDcsLineService dcsLineService;

        public DcsLineServiceAddOn(IDcsLineService dcsLineService)
        {
            this.dcsLineService = dcsLineService;
            // Exposed for weak event hosting; this class adds no listeners to it itself.
            WeakEventListenerCollection = new WeakEventListenerCollection();
        }

        public WeakEventListenerCollection WeakEventListenerCollection { get; }

        public IObservableCollection<IZoneModel> GetAssociatedZones(IUserModel model)
        {
            return null;
        }

        public void CreateDefaultAssociation(IRepository repository, ILocationModel modelTemplate, ILocationModel parent)
        {
            IDcsLineModel dcsLineModel = null;
            // Without a parent there is no line to inherit, so the lookup goes straight to the
            // project's main line.
            if (parent != null)
            {
                // Only the first associated line is taken, so a parent linked to several lines
                // passes on just one of them.
                dcsLineModel = dcsLineService.GetAssociatedZones<IDcsLineModel>(parent).FirstOrDefault();
            }
            
            if (dcsLineModel == null)
            {
                // Reached with a null parent too, which is passed straight to GetParent. First
                // throws when the project has no zone collection; the main line lookup below instead
                // yields null when absent.
                var zoneCollection = repository.GetChildCollection<IZoneModel>(repository.GetParent<IProjectModel>(parent), QualifiedName.Node).First();
                // Same logical name as DcsLineService.GetMainLine builds, but read under the first
                // zone collection via this repository.
                dcsLineModel = repository.GetChildCollection<IDcsLineModel>(zoneCollection, QualifiedName.Node).FirstOrDefault(sam => sam.LogicalName.Equals(UiTypeEnum.DcsLine + 1.ToString()));
            }
            
            if (dcsLineModel != null)
            {
                // The template location, not the parent, becomes the side associated with the
                // line.
                dcsLineService.CreateAssociation(repository, modelTemplate, dcsLineModel);
            }
            else
            {
                Log.Error("Default dcs line could not ne found. The default association from location to dcs line can not be created.");
            }
        }
    }
}
