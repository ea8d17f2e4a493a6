/*
 * A collapsible group entry in a parameter list that carries no value. ValueString is null,
 * SetValue discards its input, and TryGetValue always fails with a default result, so only the
 * Expanded flag holds state.
 */
using System;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Universal;

namespace Selsatia.Sollemex.Core.Ui.Parameter.Models
{
    public class ParameterGroupModel : ParameterModelBase, IParameterGroupModel
    {
        public bool Expanded
        {
            get => Get<bool>();
            // After storing through Set, the setter raises a change notification for Expanded
            // explicitly.
            set 
            {
                Set(value);
                OnPropertyChanged(nameof(Expanded));
            }
        }
        #region ParameterModelBase

        public override string Type => "group";

        public override string? ValueString => null;

        public override void SetValue<T>(T value)
        {
            // kann aktuell einfach ignoriert werden
        }

        public override bool TryGetValue<T>(out T result)
        {
            // kann aktuell einfach ignoriert werden
            result = default;
            return false;
        }
        #endregion ParameterModelBase
    }


}
