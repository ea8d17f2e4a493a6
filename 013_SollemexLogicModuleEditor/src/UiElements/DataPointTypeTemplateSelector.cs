/*
 * Picks the editor template for a data-point value holder from the URN strings of its model. The
 * datapoint type URN is looked up first, and the value type URN only if that misses. Each hit
 * names one of three categories, which the switch turns into the matching template property. A
 * null item, an item that is not a DataPointValueHolder, or a holder without a model gets
 * EmptyTemplate. A miss in both tables gets FallbackTemplate and a debug log entry. The four
 * templates are plain settable properties and stay null unless assigned.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using Selsatia.Sollemex.Universal.Logging;

using Sollemex.LogicModule.Editor.ViewModels.ValueHolders;

using log4net;

namespace Sollemex.LogicModule.Editor.UiElements
{
    public class DataPointTypeTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Returned when neither URN has a mapping, or for a category the switch does not name.
        /// </summary>
        public DataTemplate FallbackTemplate { get; set; }
        public DataTemplate EmptyTemplate { get; set; }
        public DataTemplate MinMaxTemplate { get; set; }
        public DataTemplate MaxLengthTemplate { get; set; }

        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(DataPointTypeTemplateSelector));

        /// <summary>
        /// Maps the standard datapoint types to either minimum maximum, length checks or no additional input
        /// </summary>
        private readonly Dictionary<string, TemplateToSelect> dataPointTypeTemplates = new Dictionary<string, TemplateToSelect>
        {
            { "de.selsatia.schema.datapoints.Binary", TemplateToSelect.Empty },
            { "de.selsatia.schema.datapoints.Float", TemplateToSelect.MinMax },
            { "de.selsatia.schema.datapoints.Integer", TemplateToSelect.MinMax },
            { "de.selsatia.schema.datapoints.Byte", TemplateToSelect.MinMax },
            { "de.selsatia.schema.datapoints.Word", TemplateToSelect.MinMax },
            { "de.selsatia.schema.datapoints.DWord", TemplateToSelect.MinMax },
            { "de.selsatia.schema.datapoints.String", TemplateToSelect.MaxLength },
            { "de.selsatia.schema.datapoints.Date", TemplateToSelect.MinMax },
            { "de.selsatia.schema.datapoints.Time", TemplateToSelect.MinMax },
            { "de.selsatia.schema.datapoints.DateTime", TemplateToSelect.MinMax },
            { "de.selsatia.schema.datapoints.TimeSpan", TemplateToSelect.MinMax },
            { "de.selsatia.schema.datapoints.Bool", TemplateToSelect.Empty },
            { "de.selsatia.schema.datapoints.Switch", TemplateToSelect.Empty },
            { "de.selsatia.schema.datapoints.UpDown", TemplateToSelect.Empty },
            { "de.selsatia.schema.datapoints.Percent", TemplateToSelect.MinMax },
            { "de.selsatia.schema.datapoints.Temperature", TemplateToSelect.MinMax },
            { "de.selsatia.schema.datapoints.QWord", TemplateToSelect.MinMax },
            { "de.selsatia.schema.datapoints.Int64", TemplateToSelect.MinMax }
        };

        /// <summary>
        /// The second lookup, keyed by value type URN, is consulted only when the datapoint type
        /// URN is not in the first table. Keys are compared exactly and case-sensitively. Bool,
        /// Switch, UpDown, Percent and Temperature exist only in the datapoint table.
        /// </summary>
        private readonly Dictionary<string, TemplateToSelect> valueTypeTemplates = new Dictionary<string, TemplateToSelect>
        {
            { "de.selsatia.schema.valuetypes.Binary", TemplateToSelect.Empty },
            { "de.selsatia.schema.valuetypes.Float", TemplateToSelect.MinMax },
            { "de.selsatia.schema.valuetypes.Integer", TemplateToSelect.MinMax },
            { "de.selsatia.schema.valuetypes.Byte", TemplateToSelect.MinMax },
            { "de.selsatia.schema.valuetypes.Word", TemplateToSelect.MinMax },
            { "de.selsatia.schema.valuetypes.DWord", TemplateToSelect.MinMax },
            { "de.selsatia.schema.valuetypes.String", TemplateToSelect.MaxLength },
            { "de.selsatia.schema.valuetypes.Date", TemplateToSelect.MinMax },
            { "de.selsatia.schema.valuetypes.Time", TemplateToSelect.MinMax },
            { "de.selsatia.schema.valuetypes.DateTime", TemplateToSelect.MinMax },
            { "de.selsatia.schema.valuetypes.TimeSpan", TemplateToSelect.MinMax },
            { "de.selsatia.schema.valuetypes.QWord", TemplateToSelect.MinMax },
            { "de.selsatia.schema.valuetypes.Int64", TemplateToSelect.MinMax }
        };

        /// <summary>
        /// An intermediate category, so that both tables share one mapping to the template
        /// properties.
        /// </summary>
        private enum TemplateToSelect
        {
            Empty,
            MinMax,
            MaxLength
        }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var dpVm = item as DataPointValueHolder;
            if (dpVm == null || dpVm.DataPointModel == null)
            {
                return EmptyTemplate;
            }

            TemplateToSelect templateToSelect;
            // A failed first TryGetValue leaves templateToSelect at Empty, but the second call
            // overwrites it, so only a real hit is used. Example: a Urn ending in
            // datapoints.Percent gives MinMax, and an unknown Urn with a ValueTypeUrn ending in
            // valuetypes.String gives MaxLength. Dictionary lookups throw ArgumentNullException on
            // a null key, so any URN that gets looked up must not be null.
            if (!dataPointTypeTemplates.TryGetValue(dpVm.DataPointModel.Urn, out templateToSelect) &&
                !valueTypeTemplates.TryGetValue(dpVm.DataPointModel.ValueTypeUrn, out templateToSelect))
            {
                Log.DebugFormat("Neither the datapoint type urn '{0}' nor the value type urn '{1}' have a mapping for a template, using fallback template", dpVm.DataPointModel.Urn, dpVm.DataPointModel.ValueTypeUrn);
                return FallbackTemplate;
            }

            switch (templateToSelect)
            {
                case TemplateToSelect.MaxLength:
                    return MaxLengthTemplate;
                case TemplateToSelect.MinMax:
                    return MinMaxTemplate;
                case TemplateToSelect.Empty:
                    return EmptyTemplate;
                // Reached only by a value outside the three named members.
                default:
                    return FallbackTemplate;
            }
        }
    }
}
