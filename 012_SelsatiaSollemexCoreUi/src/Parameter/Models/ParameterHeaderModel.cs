/*
 * A header entry in a parameter list with no value of its own. ValueString is null, SetValue
 * discards any input, and TryGetValue always returns false with a default result. Its only state
 * is the Separator flag, stored through Get and Set.
 */
using System;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Universal;

namespace Selsatia.Sollemex.Core.Ui.Parameter.Models
{
    public class ParameterHeaderModel : ParameterModelBase, IParameterHeaderModel
    {
        public bool Separator
        {
            get => Get<bool>();
            set => Set(value);
        }

        #region ParameterModelBase

        public override string Type => "header";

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
