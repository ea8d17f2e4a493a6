/*
 * Combines a WPF ICommand with INotifyActionPerformed and adds a read-only ActionMessage string.
 */
using System.Windows.Input;

using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces.Decorators
{
   public interface IDataPointSelectedCommandDecorator : ICommand, INotifyActionPerformed
   {
      string ActionMessage { get; }
   }
}
