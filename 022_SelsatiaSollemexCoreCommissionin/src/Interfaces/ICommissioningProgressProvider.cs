using System.ComponentModel;
using Selsatia.Sollemex.Core.Commissioning.ViewModels.ProgressGroups;
using Selsatia.Sollemex.Core.Contracts.Commissioning;

namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    /// <summary>
    /// Tracks progress across commissioning groups and then configuring groups.
    /// </summary>
    internal interface ICommissioningProgressProvider : IProgress, INotifyPropertyChanged
    {
        /// <summary>
        /// Progress of the step currently running, shown beside the overall value.
        /// </summary>
        double CurrentStepProgress { get; }
        /// <summary>
        /// Chooses whether the current step's own progress is shown.
        /// </summary>
        bool CurrentStepShowInternalProgress { get; set; }
        string CurrentGroupDescription { get; set; } 
        string CurrentGroupStepDescription { get; set; }
        /// <summary>
        /// Registers a step under a commissioning group so it counts toward that group's progress.
        /// </summary>
        void Add(CommissioningProgressGroupEnum groupName, IStep step);
        /// <summary>
        /// Clears all groups and steps before a new run.
        /// </summary>
        void Reset();
        /// <summary>
        /// Mark any commissioning progress group as fully finished
        /// </summary>
        /// <param name="groupName">must be of type ProgressGroupEnum</param>
        void FinishProgressGroupStep(CommissioningProgressGroupEnum groupName, IStep step = null);
        /// <summary>
        /// Mark any configuring progress group as fully finished
        /// </summary>
        /// <param name="groupName">ProgressGroupEnum</param>
        void FinishProgressGroupStep(ConfiguringProgressGroupEnum groupName);
        /// <summary>
        /// Switches from the commissioning groups to the configuring groups.
        /// </summary>
        void ActivateConfiguringPhase();
        /// <summary>
        /// Marks the given configuring group as the one now in progress.
        /// </summary>
        void ActivateGroup(ConfiguringProgressGroupEnum value);
        /// <summary>
        /// Update state and progress within a progress group.
        /// </summary>
        /// <param name="groupName">must be of type ProgressGroupEnum</param>
        /// <param name="value">Progress in percent</param>
        /// <param name="finishedComponents">Finished sub-tasks</param>
        /// <param name="componentCount">Potential number of sub-tasks</param>
        void Update(ConfiguringProgressGroupEnum groupName, double value, int finishedComponents, int componentCount);

        /// <summary>
        /// Retrieves a list of (new) state information to show below the progress bar while configuring the device
        /// </summary>
        string[] GetSubStates(ConfiguringProgressGroupEnum group);       
    }
}
