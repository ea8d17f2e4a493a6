/*
 * Adds general parameter information for a component and its slots to a report source, with a flag
 * for whether SyriTro is active; params allows passing no slots.
 */
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Reports;
using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;

namespace Selsatia.Sollemex.Modules.SyriTro.Reports
{
    public interface IComponentGeneralParameterReportService
    {
        void AddGeneralParameterInfos(IGenericReportSource reportSource, IComponentModel componentModel, bool syriTroIsActive, params ISlotModelBase[] slots);
    }
}
