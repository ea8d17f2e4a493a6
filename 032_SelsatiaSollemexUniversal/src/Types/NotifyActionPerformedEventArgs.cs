using System;

namespace Selsatia.Sollemex.Universal.Types
{
    /// <summary>
    /// Names the action that an <see cref="Interfaces.INotifyActionPerformed"/> reports.
    /// </summary>
    public class NotifyActionPerformedEventArgs : EventArgs
    {
        public enum ActionNameEnum
        {
            None,
            AddDevice,
            Adopted,
            Adoption,
            CENTER_ON_TILE,
            ClosePopup,
            Copy,
            Create,
            CreateChannel,
            DeepMove,
            Flash,
            InfoMessageChanged,
            Insert,
            OK,
            PairDevice,
            Saved,
            SearchFromOutsideBuilding,
            SetInfoMessage,
            ShowAssignedAdditionalDevices,
            ToolStatusChanged,
            Warning,
            addedDevice,
            changed
        }

        public NotifyActionPerformedEventArgs()
        {
        }

        public NotifyActionPerformedEventArgs(ActionNameEnum actionName)
        {
            ActionName = actionName;
        }

        public ActionNameEnum ActionName { get; }
    }
}
