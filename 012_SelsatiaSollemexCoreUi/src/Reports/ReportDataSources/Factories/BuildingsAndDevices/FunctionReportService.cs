/*
 * Turns the functions assigned to a location into report entries, one GenericReportSource per
 * function, in a stable order by EntityName. Add loads the functions from a repository that lives
 * only for the call and appends their sources to the caller's list. Consecutive entries alternate
 * their grey flag. GetFunctionReport fills the left column through the general service. It fills
 * the right column with trade and symbol, then access rows, then either the variant channel rows,
 * channel rows or datapoint rows, then an optional parameter block, and ends with one empty row.
 */
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Core.Contracts.Reports;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Ui.Reports.ReportDataSources.Factories.BuildingsAndDevices
{
    /// <summary>
    /// Holds no state besides its injected collaborators, so one instance can build reports for any
    /// number of locations.
    /// </summary>
    public class FunctionReportService : IFunctionReportService
    {
        private readonly IRepositoryFactory repositoryFactory;
        private readonly IFunctionChannelReportService functionChannelReportService;
        private readonly IFunctionDatapointReportService functionDatapointReportService;
        private readonly IDualTecFunctionChannelReportService syriTroFunctionChannelReportService;
        private readonly IParameterReportService parameterReportService;
        private readonly IFunctionGeneralReportService functionGeneralReportService;
        private readonly IFunctionTradeReportService functionTradeReportService;
        private readonly IFunctionAccessReportService functionAccessReportService;

        public FunctionReportService(
            IRepositoryFactory repositoryFactory,
            IParameterReportService parameterReportService, 
            IFunctionChannelReportService functionChannelReportService, 
            IFunctionDatapointReportService functionDatapointReportService,
            IFunctionGeneralReportService functionGeneralReportService,
            IFunctionTradeReportService functionTradeReportService,
            IFunctionAccessReportService functionAccessReportService,
            IDualTecFunctionChannelReportService syriTroFunctionChannelReportService)
        {
            this.parameterReportService = parameterReportService;
            this.functionChannelReportService = functionChannelReportService;
            this.functionDatapointReportService = functionDatapointReportService;
            this.functionGeneralReportService = functionGeneralReportService;
            this.functionTradeReportService = functionTradeReportService;
            this.functionAccessReportService = functionAccessReportService;
            this.syriTroFunctionChannelReportService = syriTroFunctionChannelReportService;
            this.repositoryFactory = repositoryFactory;
        }

        public void Add(ILocationModel child, bool isSyriTro, IList<IGenericReportSource> functionReportSources)
        {
            // The repository is disposed when this block ends, so the associated functions are
            // counted, sorted and turned into sources inside it.
            using (var repository = repositoryFactory.CreateRepository())
            {
                // Only functions linked to the location through the locations-and-channel-views
                // association are reported; an empty result adds nothing to the list.
                var functions = repository.GetAssociatedEntities<IFunctionModel>(child, QualifiedName.LocationsAndChannelViewsAssociation);
                if (functions.Any())
                {
                    // Shading state shared across the loop; it starts false so the first function
                    // is flagged grey.
                    bool toggled = false;
                    foreach (var f in
                        // Order in IncaDB is not stable, so we need to sort here anyways.
                        functions.OrderBy(d => d.EntityName))
                    {
                        // The assignment flips toggled and passes the new value. For functions
                        // sorted as A, B, C the flags are true, false, true. Sources are appended
                        // after any entries the caller's list already holds.
                        functionReportSources.Add(GetFunctionReport(f, isSyriTro, toggled = !toggled));
                    }
                }
            }
        }

        /// <summary>
        /// The order of the calls below is the order of the rows in the right column. isGrey is
        /// copied onto the source unchanged.
        /// </summary>
        private GenericReportSource GetFunctionReport(IFunctionModel function, bool isSyriTro, bool isGrey)
        {
            var source = new GenericReportSource
            {
                IsGrey = isGrey
            };

            functionGeneralReportService.Add(function, source.Left);

            functionTradeReportService.Add(function, source.Right);

            functionAccessReportService.Add(function, source.Right);

            // The isSyriTro flag takes precedence over the function's own assignment selection.
            // Exactly one of the three channel or datapoint services writes rows for a function.
            if (isSyriTro)
            {
                syriTroFunctionChannelReportService.Add(function, source.Right);
            }
            else if (((IChannelviewModel)function).AssignmentSelection == DataAssignmentSelection.Channel)
            {
                functionChannelReportService.Add(function, source.Right);
            }
            else
            {
                functionDatapointReportService.Add(function, source.Right);
            }

            // CanAdd is checked first so the parameter block appears only when the function has at
            // least one reportable parameter. The block is added under the Parameters header,
            // preceded by a blank row, at group level 0.
            if (parameterReportService.CanAdd(function, isSyriTro))
            {
                parameterReportService.Add(function, source.Right, Resources.Resources.Parameters, true, 0, isSyriTro);
            }

            // A default ReportValueDataSource closes the right column with an empty row,
            // separating this function from the next.
            source.Right.Add(new ReportValueDataSource());

            return source;
        }
    }
}
