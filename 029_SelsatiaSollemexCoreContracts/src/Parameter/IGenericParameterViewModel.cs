/*
 * View-model contract for one generic parameter: its display text, read-only flag, WPF visibility
 * and underlying model.
 */
using System.Windows;
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Core.Contracts.Parameter
{
    public interface IGenericParameterViewModel : IWeakEventListenerHost
    {
        string UiRepresentation { get; }

        Visibility Visibility { get; set; }

        IGenericParameterModel Model { get; }

        bool IsReadOnly { get; }
    }
}
