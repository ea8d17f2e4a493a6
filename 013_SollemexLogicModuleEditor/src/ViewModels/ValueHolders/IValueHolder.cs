/*
 * Describes a value editor bound to one port view model, with a name and tooltip lines as
 * key/value string pairs, that raises property changes.
 */
namespace Sollemex.LogicModule.Editor.ViewModels.ValueHolders
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using Selsatia.Sollemex.Core.Contracts.ValueEditors;

    public interface IValueHolder :IValueEditor, INotifyPropertyChanged
    {
        string Name { get; }

        ILogicPortViewModel PortViewModel { get; }

        IList<KeyValuePair<string, string>> TooltipLines { get; }
    }
}
