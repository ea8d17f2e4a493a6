using System;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Universal.Interfaces
{
    /// <summary>
    /// Tells listeners that a user action (copy, adoption, pairing ...) was performed on the item.
    /// </summary>
    public interface INotifyActionPerformed
    {
        event EventHandler<NotifyActionPerformedEventArgs> Notification;

        void OnNotification(NotifyActionPerformedEventArgs e);
    }
}
