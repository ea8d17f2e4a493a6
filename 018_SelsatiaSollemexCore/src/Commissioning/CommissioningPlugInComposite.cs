/*
 * Runs each commissioning plug-in that accepts the device, one after another, against one
 * repository, and merges their outputs into a single GenerationResult. Progress is reported
 * through the inherited Progress base. Placeholder logical names are resolved before any plug-in
 * runs. A failure result is returned as it is; otherwise the URLs of all results are concatenated.
 */
using System;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Core.Progress;

namespace Selsatia.Sollemex.Core.Commissioning
{
    public class CommissioningPlugInComposite : Progress.Progress, ICommissioningPlugInComposite
    {
        private readonly System.Collections.Generic.IEnumerable<ICommissioningPlugIn> plugIns;
        private readonly IPropertyValidator namePropertyValidator;

        public CommissioningPlugInComposite(System.Collections.Generic.IEnumerable<ICommissioningPlugIn> plugIns, IPropertyValidator namePropertyValidator)
        {
            this.plugIns = plugIns;
            this.namePropertyValidator = namePropertyValidator;
        }

        public GenerationResult GenerateData(IPhysicalDeviceModel device, IRepository repo)
        {
            InitProgress();
            namePropertyValidator.ResolveCopyPasteLogicalNamePlaceholders(repo);

            var modulePluginsToBeUsed = plugIns.Where(pi => pi.CanGenerateData(device)).ToList();

            var results = new System.Collections.Generic.List<GenerationResult>();
            // Integer division spreads 100 over the plug-ins. With 3 plug-ins each step is 33, so
            // Value reaches 99 and FinalizeProgress sets it to 100 afterwards. With no plug-ins
            // the step is 0, which avoids dividing by zero.
            var progressStep = modulePluginsToBeUsed.Any() ? 100 / modulePluginsToBeUsed.Count() : 0;
            foreach (var plugIn in modulePluginsToBeUsed)
            {
                try
                {
                    results.Add(plugIn.GenerateData(device, repo));
                }
                catch (Exception ex)
                {
                    results.Add(new GenerationResult(ex));
                    // Stops at the first thrown exception, so later plug-ins never run and no
                    // progress step is added for the failed one.
                    break;
                }

                ProgressStep(progressStep);
            }

            // A plug-in can also return a result with HasException without throwing. The first
            // such result is returned, and the URLs of all other results are discarded.
            var returnValue = results.FirstOrDefault(result => result.HasException);
            if (returnValue == null)
            {
                returnValue = new GenerationResult(results.SelectMany(result => result.Urls));
            }

            FinalizeProgress();

            return returnValue;
        }

        private void ProgressStep(int step)
        {
            Value += step;
        }

        private void InitProgress()
        {
            Value = 0;
            IsRunning = true;
        }

        private void FinalizeProgress()
        {
            Value = 100;
            IsRunning = false;
        }
    }
}
