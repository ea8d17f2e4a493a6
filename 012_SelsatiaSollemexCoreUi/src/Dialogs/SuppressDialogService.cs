/*
 * Records which dialogs the user chose not to see again. Each known dialog maps to a getter and
 * setter pair. The software configuration reader dialog's flag lives in an in-memory table that is
 * reset to false whenever a ClosedProjectEvent is published. The assistant help chapter dialog's
 * flag is stored inverted in application settings and saved on every change. All three public
 * methods throw ArgumentException for a dialog that has no entry.
 */
namespace Selsatia.Sollemex.Core.Ui.Dialogs
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Prism.Events;

    using Selsatia.Sollemex.Core.Contracts.Dialogs;
    using Selsatia.Sollemex.Universal.Infrastructure;
    using Selsatia.Sollemex.Universal.Properties;

    public class SuppressDialogService : ISuppressDialogService
    {
        private class DialogSuppression
        {
            public Func<bool> GetSetting { get; set; }

            public Action<bool> SetSetting { get; set; }
        }

        /// <summary>
        /// Static, so every instance shares it. The lambdas read ProjectSuppressions only when
        /// called, so it does no harm that ProjectSuppressions is initialized later in textual
        /// order.
        /// </summary>
        private static readonly IDictionary<SuppressibleDialog, DialogSuppression> DialogSuppressions = new[]
        {
            new
            {
                Identifier = SuppressibleDialog.OpenSoftwareConfigurationReaderDialog,
                Suppression = new DialogSuppression
                {
                    GetSetting = () => ProjectSuppressions[SuppressibleDialog.OpenSoftwareConfigurationReaderDialog],
                    SetSetting = (value) => ProjectSuppressions[SuppressibleDialog.OpenSoftwareConfigurationReaderDialog] = value
                }
            },

            new
            {
                Identifier = SuppressibleDialog.AssistantHelpChapterDialog,
                Suppression = new DialogSuppression
                {
                    GetSetting = () => Settings.Default.SyriTroAssistantHelpVideosEnabled == false,
                    SetSetting = (value) =>
                    {
                        // Inverted: suppressing the dialog sets the setting to false, and showing
                        // it again sets it to true. Each change is saved at once.
                        Settings.Default.SyriTroAssistantHelpVideosEnabled = !value;
                        Settings.Default.Save();
                    }
                }
            }

        }.ToDictionary(entry => entry.Identifier, entry => entry.Suppression);

        /// <summary>
        /// Per-project flags that start as false. Its keys never change, only their values.
        /// </summary>
        private static readonly IDictionary<SuppressibleDialog, bool> ProjectSuppressions = new[]
        {
            new
            {
                Identifier = SuppressibleDialog.OpenSoftwareConfigurationReaderDialog,
                Suppressed = false
            }
        }.ToDictionary(entry => entry.Identifier, entry => entry.Suppressed);

        public SuppressDialogService(IEventAggregator eventAggregator)
        {
            // Each instance subscribes, and closing a project resets the shared per-project flags.
            eventAggregator.GetEvent<ClosedProjectEvent>().Subscribe((ignoredArgs) =>
            {
                ResetProjectSuppressions();
            });
        }

        /// <summary>
        /// Marks the dialog as suppressed through its setter. ShowAgainDialog does the reverse with
        /// false.
        /// </summary>
        public void DontShowAgainDialog(SuppressibleDialog dialog)
        {
            if (DialogSuppressions.ContainsKey(dialog))
            {
                DialogSuppressions[dialog].SetSetting(true);
            }
            else
            {
                throw new ArgumentException($"The entry \"{dialog}\" is unknown.");
            }
        }

        public void ShowAgainDialog(SuppressibleDialog dialog)
        {
            if (DialogSuppressions.ContainsKey(dialog))
            {
                DialogSuppressions[dialog].SetSetting(false);
            }
            else
            {
                throw new ArgumentException($"The entry \"{dialog}\" is unknown.");
            }
        }

        public bool IsSuppressed(SuppressibleDialog dialog)
        {
            if (DialogSuppressions.ContainsKey(dialog))
            {
                return DialogSuppressions[dialog].GetSetting();
            }
            else
            {
                throw new ArgumentException($"The entry \"{dialog}\" is unknown.");
            }
        }

        private void ResetProjectSuppressions()
        {
            // The keys are copied first so the loop does not enumerate the dictionary it writes
            // to.
            foreach (var dialog in ProjectSuppressions.Keys.ToArray())
            {
                ProjectSuppressions[dialog] = false;
            }
        }
    }
}
