/*
 * Appends a function's parameters to a report value list as label and value rows, preferring
 * localized labels. Add builds the pairs through BuildParameters, sorts them by label, and only
 * when at least one exists writes a blank row and a "Parameters" heading before the rows. The
 * caller's list is changed in place; a function without parameters adds nothing.
 */
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Reports;
using Selsatia.Sollemex.Resources;

namespace Selsatia.Sollemex.Core.Ui.Reports.ReportDataSources.Factories.BuildingsAndDevices
{
    public class FunctionParameterReportService:IFunctionParameterReportService
    {
        private readonly ILocalizationService localizationService;
        
        
        /// <summary>
        /// Initializes a new instance of the <see cref="FunctionParameterReportService" /> class.
        /// </summary>
        /// <param name="localizationService">The localization service.</param>
        public FunctionParameterReportService(ILocalizationService localizationService)
        {
            this.localizationService = localizationService;
        }

        /// <summary>
        /// Adds the specified function.
        /// </summary>
        /// <param name="function">The function.</param>
        /// <param name="right">The header for parameter.</param>
        public void Add(IFunctionModel function, IList<IReportValueDataSource> right)
        {
            // ToArray runs the iterator once, so the localization lookup happens once and Any and
            // the loop share the same sorted result; labels "Speed" and "Area" come out as "Area"
            // then "Speed".
            var parameter = BuildParameters(function).OrderBy(f => f.Key).ToArray();

            if (parameter.Any())
            {
                // The empty row separates this block from entries already in the list.
                right.Add(new ReportValueDataSource(string.Empty, false));
                right.Add(new ReportValueDataSource(string.Format("{0}",Resources.Resources.Parameters), false));

                foreach (var item in parameter)
                {
                    right.Add(new ReportValueDataSource(item.Key, item.Value, true, ""));
                }
            }
        }

        /// <summary>
        /// Builds a collection of the parameters.
        /// </summary>
        /// <param name="function">The function.</param>
        /// <returns></returns>
        private IEnumerable<KeyValuePair<string, string>> BuildParameters(IFunctionModel function)
        {
            IPackageParameterHostModel localized = this.localizationService.GetPackageFunctionModel(function);

            // Each label comes from the localized entry with the same Id, falling back to the
            // parameter's own label when no localized model exists, no entry matches or the
            // matched label is null; SingleOrDefault throws if two localized entries share that
            // Id.
            foreach (var parameter in function.Parameters)
                yield return new KeyValuePair<string, string>(
                    localized?.Parameter.SingleOrDefault(param => param.Id == parameter.Id)?.Label ?? parameter.Label,
                    parameter.ValueString
                    );
        }
    }
}
