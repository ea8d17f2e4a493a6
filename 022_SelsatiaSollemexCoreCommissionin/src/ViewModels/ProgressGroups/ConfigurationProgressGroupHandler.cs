/*
 * Translates a device's configuration state code into calls on that device's progress provider.
 * Failure codes finish every configuring group. The codes for the four configuring stages finish
 * all lower stages and activate the named one. A few codes leave progress unchanged, and any other
 * code is logged.
 */
using Selsatia.Sollemex.Core.Commissioning.Interfaces;
using Selsatia.Sollemex.Universal.Logging;
using log4net;
using System;
using System.Linq;

namespace Selsatia.Sollemex.Core.Commissioning.ViewModels.ProgressGroups
{
    internal class ConfigurationProgressGroupHandler : IConfigurationProgressGroupHandler
    {
        #region Private Fields
        private readonly ICommissioningProgressProviderFactory progressFactory;
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(ConfigurationProgressGroupHandler));
        #endregion

        #region Public Constructors
        public ConfigurationProgressGroupHandler(ICommissioningProgressProviderFactory progressFactory)
        {
            this.progressFactory = progressFactory;
        }
        #endregion

        #region Public Methods
        public void Update(string deviceId, string configurationState)
        {
            // The provider is fetched, and created if absent, even for codes that change nothing.
            var currentProgress = progressFactory.GetOrCreate(deviceId);

            switch (configurationState)
            {
                case "1":
                    // waiting
                    // disabled
                    break;
                // All three failure codes finish every configuring group, because FinishAllExcept
                // is called with no exclusions.
                case "2":
                case "3":
                case "4":
                    // failed
                    // partly failed
                    // restart failed
                    FinishAllExcept(currentProgress);
                    break;
                case "10":
                    // operation in progress
                    break;
                case "40":
                    // operation finishes
                    break;
                case "50":
                    // device hardware configuring
                    // device check
                    SetProgressGroupActive(currentProgress, ConfiguringProgressGroupEnum.ResetDevice);
                    break;
                case "51":
                    // device hardware initialization
                    SetProgressGroupActive(currentProgress, ConfiguringProgressGroupEnum.MediumConfig);
                    break;
                case "52":
                    // device firmware update
                    SetProgressGroupActive(currentProgress, ConfiguringProgressGroupEnum.FirmwareUpdate);
                    break;
                case "53":
                    // device security configuring
                    SetProgressGroupActive(currentProgress, ConfiguringProgressGroupEnum.Programming);
                    break;
                default:
                    // Unknown codes change no progress and are only logged at info level.
                    Log.Info($"Received value {configurationState} but was unhandled.");
                    break;
            }
        }

        /// <summary>
        /// Walks the configuring groups in ascending enum value, finishing each one below the
        /// active group, then initialises the active group and stops; groups above it are left
        /// untouched. A jump straight to a later stage therefore still marks the skipped earlier
        /// stages finished.
        /// </summary>
        private static void SetProgressGroupActive(ICommissioningProgressProvider progressProvider, ConfiguringProgressGroupEnum activeGroup)
        {
            foreach (var group in Enum.GetValues(typeof(ConfiguringProgressGroupEnum)).OfType<ConfiguringProgressGroupEnum>()
                .OrderBy(g => g))
            {
                if (activeGroup.Equals(group))
                {
                    progressProvider.ActivateGroup(group);
                    break;
                }

                progressProvider.FinishProgressGroupStep(group);
            }
        }

        private static void FinishAllExcept(ICommissioningProgressProvider progressProvider, params ConfiguringProgressGroupEnum[] except)
        {
            // With an empty except list every configuring group is finished, each through the
            // provider's SetFinished path.
            var configuringProgressGroupNames = Enum.GetValues(typeof(ConfiguringProgressGroupEnum)).OfType<ConfiguringProgressGroupEnum>().Except(except);

            foreach (var configuringProgressGroupName in configuringProgressGroupNames)
            {
                progressProvider.FinishProgressGroupStep(configuringProgressGroupName);
            }
        }
        #endregion
    }
}
