namespace Sollemex.LogicModule.Editor.ViewModels.ValueHolders
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using Sollemex.LogicModule.Editor;
    using Sollemex.LogicModule.Editor.ViewModels;

    /// <summary>
    /// Helper class for value holders.
    /// </summary>
    internal static class ValueHolderHelper
    {
        /// <summary>
        /// Gets the standard tool tip result for value editors.
        /// </summary>
        /// <param name="portViewModel">The port view model.</param>
        /// <returns>Tool tip results.</returns>
        internal static IList<KeyValuePair<string, string>> GetStandardTooltipLines(this ILogicPortViewModel portViewModel)
        {
            var result = new List<KeyValuePair<string, string>>();

            // When the effective type differs from the declared one both are listed; otherwise
            // only one type line is shown.
            if (portViewModel.EffectivePortType != portViewModel.Model.PortTypeInstance)
            {
                // Names are read from RelevantPort, which may not be the port that was compared
                // above.
                result.Add(new KeyValuePair<string, string>(Properties.Resources.EffectivePortType, portViewModel.RelevantPort.EffectivePortType.Name));
                result.Add(new KeyValuePair<string, string>(Properties.Resources.OriginalPortType, portViewModel.RelevantPort.Model.PortTypeInstance.Name));
            }
            else
            {
                result.Add(new KeyValuePair<string, string>(Properties.Resources.PortType, portViewModel.RelevantPort.EffectivePortType.Name));
            }

            return result;
        }

        /// <summary>
        /// Gets the unit as it is defined in meta data.
        /// </summary>
        /// <param name="portViewModel">The port view model.</param>
        /// <returns>The port unit of measurement.</returns>
        internal static string GetUnit(this ILogicPortViewModel portViewModel)
        {
            // A port without a Unit entry yields an empty string, never null.
            if (!portViewModel.Model.Metadata.ContainsKey("Unit"))
            {
                return string.Empty;
            }

            // A null Unit value converts to an empty string.
            return Convert.ToString(portViewModel.Model.Metadata["Unit"], CultureInfo.CurrentCulture);
        }
    }
}
