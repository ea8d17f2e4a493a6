/*
 * A building wizard template that creates a control cabinet building and one generic element tied
 * to the cabinet's Id. Both are created in one repository and stored by a single SaveChanges call
 * tagged with a change-log key.
 */
namespace Selsatia.Sollemex.Core.Ui.Buildings
{
    using System.Collections.Generic;
    using ConfigurationServiceClient.Contracts;
    using Contracts;
    using Interfaces.Buildings;
    using Resources;
    using Universal.Types;

    public class WizardTemplateControlCabinet :
    BuildingWizardTemplateBase
    {
        #region   Constants

        /// <summary>
        /// Passed to SaveChanges as the change-log entry for this wizard run.
        /// </summary>
        private const string HistoryKey = "ChangeLogBuildingWizardControlCabinetCreated";

        #endregion

        #region   Construction

        public WizardTemplateControlCabinet(IRepositoryFactory repositoryFactory,
                                            ITypedElementTemplateFactory typedElementTemplateFactory,
                                            IEnumerable<IZoneServiceAddOn> zoneServiceAddOns) :
            base(repositoryFactory, typedElementTemplateFactory, zoneServiceAddOns)
        {
        }

        #endregion

        #region   Public properties

        public override string Title
        {
            get { return Resources.ControlCabinetWizardTemplateTitle; }
        }

        public override string Description
        {
            get { return Resources.ControlCabinetWizardTemplateDescription; }
        }

        #endregion

        #region   Methods/Functions

        public override void Execute()
        {
            using (IRepository repository = RepositoryFactory.CreateRepository())
            {
                // The counter is pre-incremented, so the cabinet is created with 1. It is reset
                // before the second create, so the generic element also gets 1 instead of 2.
                int number = 0;

                var controlCabinet =
                    TypedElementTemplateFactory.CreateBuilding(GetBuildingTypeString(TypedElementSubTypeEnum.ControlCabinet), ++number);

                Create(repository, controlCabinet);

                number = 0;
                // The generic element is given the cabinet's Id, so the cabinet must be built
                // before it.
                Create(repository, TypedElementTemplateFactory.Create(
                                                                    TypedElementSubTypeEnum.Generic,
                                                                    UiTypeEnum.Interface_15102016,
                                                                    GetBuildingTypeString(
                                                                        TypedElementSubTypeEnum.Generic),
                                                                    controlCabinet.Id, ++number));

                // Both Create calls happen before this one save, so the cabinet and its generic
                // element are stored under the same history key.
                repository.SaveChanges(HistoryKey);
            }
        }

        #endregion
    }
}
