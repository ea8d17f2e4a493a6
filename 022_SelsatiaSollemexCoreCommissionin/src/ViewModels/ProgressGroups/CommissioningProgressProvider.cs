/*
 * Tracks one device's commissioning progress as a set of progress groups, four for the
 * commissioning phase and four for the configuring phase. It exposes bindable properties for
 * overall progress, the current group's texts and its step progress. Groups are created through
 * the factory and keyed by their enum name, and each group's Progress is watched so that any
 * change recomputes the overall value. Callers add and finish commissioning steps, activate and
 * update configuring groups, and call ActivateConfiguringPhase once commissioning is done; Reset
 * rebuilds everything.
 */
using Selsatia.Sollemex.Core.Commissioning.Interfaces;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Mvvm;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selsatia.Sollemex.Core.Commissioning.ViewModels.ProgressGroups
{
    internal class CommissioningProgressProvider : NotifyBindableBase, ICommissioningProgressProvider
    {
        private readonly IProgressGroupFactory factory;
        /// <summary>
        /// Keyed by boxed values of two different enum types; values of different types stay
        /// distinct keys even when their numbers match.
        /// </summary>
        private Dictionary<Enum, IProgressGroup> groups;

        #region ctor
        public CommissioningProgressProvider(IProgressGroupFactory factory)
        {
            this.factory = factory;
            Initialize();
        }
        #endregion

        #region Public Properties
        public double Progress { get => Get<double>(nameof(Progress)); set => Set(value, nameof(Progress)); }
        public string CurrentGroupDescription { get => Get<string>(nameof(CurrentGroupDescription)); set => Set(value, nameof(CurrentGroupDescription)); }
        public string CurrentGroupStepDescription { get => Get<string>(nameof(CurrentGroupStepDescription)); set => Set(value, nameof(CurrentGroupStepDescription)); }
        public bool IsRunning { get => Get<bool>(nameof(IsRunning)); set => Set(value, nameof(IsRunning)); }
        public double CurrentStepProgress { get => Get<double>(nameof(CurrentStepProgress)); set => Set(value, nameof(CurrentStepProgress)); }
        public bool CurrentStepShowInternalProgress { get => Get<bool>(nameof(CurrentStepShowInternalProgress)); set => Set(value, nameof(CurrentStepShowInternalProgress)); }
        #endregion

        #region Public Methods
        public void Add(CommissioningProgressGroupEnum groupName, IStep step)
        {
            // Unknown group names are ignored; the step is added with an empty second argument.
            GetGroup<ICommissioningProgressGroup>(groupName)?.Add(step, "");
        }

        public void FinishProgressGroupStep(CommissioningProgressGroupEnum groupName, IStep step = null)
        {
            // Without a step, null is passed to the group's Update.
            GetGroup<ICommissioningProgressGroup>(groupName)?.Update(step);
        }

        public void FinishProgressGroupStep(ConfiguringProgressGroupEnum groupName)
        {
            GetGroup<IConfiguringProgressGroup>(groupName)?.SetFinished();
        }

        public void ActivateConfiguringPhase()
        {
            // Does nothing until every commissioning group is finished.
            if (GetCommissioningGroups().ToArray().All(group => group.IsFinished))
            {
                // Picks the unfinished configuring group with the lowest enum value and recomputes
                // through it, which also makes it the displayed current group. If every
                // configuring group is finished, nothing changes.
                var group = GetConfiguringGroups().ToArray().OrderBy(pg => pg.Name).FirstOrDefault(g => !g.IsFinished);
                if (group != null)
                {
                    CalculateCurrentOverallProgress(group);
                }
            }
        }

        public void ActivateGroup(ConfiguringProgressGroupEnum value)
        {
            GetGroup<IConfiguringProgressGroup>(value)?.InitProgress();
        }

        public void Update(ConfiguringProgressGroupEnum groupName, double value, int finishedComponents, int componentCount)
        {
            GetGroup<IConfiguringProgressGroup>(groupName)?.Update(value, finishedComponents, componentCount);
        }

        public string[] GetSubStates(ConfiguringProgressGroupEnum groupName)
        {
            // The group must exist: for an unknown name GetGroup returns null, and reading
            // ComponentSubStates then throws.
            return GetGroup<IConfiguringProgressGroup>(groupName).ComponentSubStates;
        }
        #endregion

        public void Reset()
        {
            // Disposes this object's weak event listeners, then drops the groups and rebuilds them
            // as in the constructor, which also puts Progress back to 0.
            this.WeakEventListenerCollection.DisposeItemsAndClear();
            groups.Clear();
            Initialize();
        }

        #region Private Methods
        private static string GetCurrentPhaseDescription(IProgressGroup progressGroup)
        {
            // Maps a group to its phase text: all commissioning groups share one text, each
            // configuring group has its own, and any other value yields an empty string.
            switch (progressGroup.Name)
            {
                case ConfiguringProgressGroupEnum _:
                    switch ((ConfiguringProgressGroupEnum)progressGroup.Name)
                    {
                        case ConfiguringProgressGroupEnum.ResetDevice:
                            return Resources.Resources.ProgressCheckingDevices;
                        case ConfiguringProgressGroupEnum.MediumConfig:
                            return Resources.Resources.ProgressInitializingDevices;
                        case ConfiguringProgressGroupEnum.FirmwareUpdate:
                            return Resources.Resources.ProgressUpdatingDevices;
                        case ConfiguringProgressGroupEnum.Programming:
                            return Resources.Resources.ProgressProgrammingDevices;
                        default:
                            break;
                    }
                    break;

                case CommissioningProgressGroupEnum _:
                    return Resources.Resources.ProgressPhase1;
            }
            return string.Empty;
        }

        private static string GetCurrentGroupDescription(IProgressGroup progressGroup)
        {
            // Configuring texts are format strings filled with the group's finished and total
            // component counts, for example 3 and 5 when three of five components are done.
            switch (progressGroup.Name)
            {
                case CommissioningProgressGroupEnum _:
                    switch ((CommissioningProgressGroupEnum)progressGroup.Name)
                    {
                        case CommissioningProgressGroupEnum.Initializing: return Resources.Resources.ProgressGroup_Initializing;
                        case CommissioningProgressGroupEnum.FirmwareUpdate: return Resources.Resources.ProgressGroup_FirmwareUpdate;
                        case CommissioningProgressGroupEnum.Upload: return Resources.Resources.ProgressGroup_Upload;
                        case CommissioningProgressGroupEnum.Merge: return Resources.Resources.ProgressGroup_Merge;
                        default: break;
                    }
                    break;

                case ConfiguringProgressGroupEnum _:
                    switch ((ConfiguringProgressGroupEnum)progressGroup.Name)
                    {
                        case ConfiguringProgressGroupEnum.ResetDevice: return string.Format(Resources.Resources.ProgressGroup_Configuring_DeviceCheck, (progressGroup as IConfiguringProgressGroup)?.FinishedComponents, (progressGroup as IConfiguringProgressGroup)?.ComponentCount);
                        case ConfiguringProgressGroupEnum.MediumConfig: return string.Format(Resources.Resources.ProgressGroup_Configuring_Initializing, (progressGroup as IConfiguringProgressGroup)?.FinishedComponents, (progressGroup as IConfiguringProgressGroup)?.ComponentCount);
                        case ConfiguringProgressGroupEnum.FirmwareUpdate: return string.Format(Resources.Resources.ProgressGroup_Configuring_FirmwareUpdate, (progressGroup as IConfiguringProgressGroup)?.FinishedComponents, (progressGroup as IConfiguringProgressGroup)?.ComponentCount);
                        case ConfiguringProgressGroupEnum.Programming: return string.Format(Resources.Resources.ProgressGroup_Configuring_Programming, (progressGroup as IConfiguringProgressGroup)?.FinishedComponents, (progressGroup as IConfiguringProgressGroup)?.ComponentCount);
                        default: break;
                    }
                    break;
            }
            return string.Empty;
        }

        private T GetGroup<T>(Enum groupName)
        {
            // Returns default for a missing name; the cast throws if the stored group does not
            // implement T.
            return groups.ContainsKey(groupName) ? (T)groups[groupName] : default(T);
        }

        private void Initialize()
        {
            Progress = 0;
            // Null groups from the factory are dropped; two groups with the same name would make
            // ToDictionary throw.
            groups = CreateGroups(factory).Where(item => item != null).ToDictionary(i => i.Name);
            foreach (var group in groups.Values)
            {
                // Attaches a handler to each group's Progress, so a change calls OnProgressChanged
                // with that group.
                group.CreateStatic<IProgressGroup>(() => group.Progress, OnProgressChanged).Register(this);
            }
            SetInitialPropertyValues();
        }

        private void SetInitialPropertyValues()
        {
            // The Initializing group is shown as the current step at start, although
            // FirmwareUpdate is created first.
            UpdateCurrentStepProgress(GetGroup<ICommissioningProgressGroup>(CommissioningProgressGroupEnum.Initializing));
        }

        private IEnumerable<IProgressGroup> CreateGroups(IProgressGroupFactory factory)
        {
            yield return factory.Create(CommissioningProgressGroupEnum.FirmwareUpdate);
            yield return factory.Create(CommissioningProgressGroupEnum.Initializing);
            yield return factory.Create(CommissioningProgressGroupEnum.Upload);
            yield return factory.Create(CommissioningProgressGroupEnum.Merge);
            // Each configuring group gets the component sub-states that DefaultProgressCalculator
            // treats as not yet finished; MediumConfig and Programming also show internal
            // progress.
            yield return factory.Create(ConfiguringProgressGroupEnum.ResetDevice, new[] { "10003", "10004" });
            yield return factory.Create(ConfiguringProgressGroupEnum.MediumConfig, new[] { "10005", "10006" }, true);
            yield return factory.Create(ConfiguringProgressGroupEnum.FirmwareUpdate, new[] { "10007", "10008" });
            yield return factory.Create(ConfiguringProgressGroupEnum.Programming, new[] { "10009", "10010" }, true);
        }

        private void OnProgressChanged(IProgressGroup obj)
        {
            CalculateCurrentOverallProgress(obj);
        }

        private void CalculateCurrentOverallProgress(IProgressGroup progressGroup)
        {
            // Each finished group is worth 100 divided by the total number of groups, so with all
            // eight groups present each one is worth 12.5.
            var commissioningGroups = GetCommissioningGroups().ToArray();

            var isCommissioningFinished = commissioningGroups.All(group => group.IsFinished);

            if (progressGroup is ICommissioningProgressGroup commissioningProgress)
            {
                UpdateCurrentStepProgress(commissioningProgress);
            }

            // Configuring groups only count once every commissioning group is finished, and only
            // when the change came from a configuring group; a change from a commissioning group
            // counts commissioning groups alone. Example: four finished commissioning groups plus
            // two finished configuring groups give 12.5 * 6 = 75.
            if (isCommissioningFinished)
            {
                if (progressGroup is IConfiguringProgressGroup configuringProgress)
                {
                    UpdateCurrentStepProgress(configuringProgress);
                    commissioningGroups = commissioningGroups.Concat(GetConfiguringGroups()).ToArray();
                }
            }

            Progress = 100.0 / groups.Count * commissioningGroups.Count(group => group.IsFinished);
            // IsRunning stays true until the overall progress reaches 100.
            IsRunning = Progress < 100;
        }

        private void UpdateCurrentStepProgress(IProgressGroup progressGroup)
        {
            // Copies the group's own progress and display flag, then sets both description texts
            // from the group name.
            CurrentStepProgress = progressGroup.Progress;
            CurrentStepShowInternalProgress = progressGroup.ShowInternalProgress;
            CurrentGroupDescription = GetCurrentPhaseDescription(progressGroup);
            CurrentGroupStepDescription = GetCurrentGroupDescription(progressGroup);
        }

        private IEnumerable<IProgressGroup> GetCommissioningGroups()
        {
            // Selects by the enum type of the group's name, not by the group's interface.
            return groups.Values.Where(g => g.Name is CommissioningProgressGroupEnum);
        }

        private IEnumerable<IProgressGroup> GetConfiguringGroups()
        {
            return groups.Values.Where(g => g.Name is ConfiguringProgressGroupEnum);
        }
        #endregion
    }
}
