/*
 * Chooses the editor template for a value holder by its exact runtime type. Anything unmatched
 * gets StringTemplate, including null and objects that are not an IValueHolder.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using Sollemex.LogicModule.Editor.ViewModels.ValueHolders;

namespace Sollemex.LogicModule.Editor.UiElements
{
    public class ValueHolderTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Ten template slots, each paired with one value holder type in SelectTemplate.
        /// </summary>
        public DataTemplate BoolTemplate { get; set; }
        public DataTemplate DataPointTemplate { get; set; }
        public DataTemplate DateTimeTemplate { get; set; }
        public DataTemplate DateTemplate { get; set; }
        public DataTemplate TimeTemplate { get; set; }
        public DataTemplate EnumTemplate { get; set; }
        public DataTemplate NumericTemplate { get; set; }
        public DataTemplate StringTemplate { get; set; }
        public DataTemplate StructTemplate { get; set; }
        public DataTemplate TimeSpanTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The dictionary is rebuilt on every call, so it always pairs each type with the
            // current value of its template property. A property that was never assigned yields a
            // null template for that type.
            var templateTypes = new Dictionary<Type, DataTemplate>
                                            {
                                                { typeof(TimeSpanValueHolder), TimeSpanTemplate },
                                                { typeof(NumericValueHolder), NumericTemplate },
                                                { typeof(BoolValueHolder), BoolTemplate },
                                                { typeof(TimeValueHolder), TimeTemplate },
                                                { typeof(StringValueHolder), StringTemplate },
                                                { typeof(DataPointValueHolder), DataPointTemplate },
                                                { typeof(StructValueHolder), StructTemplate },
                                                { typeof(DateTimeValueHolder), DateTimeTemplate },
                                                { typeof(DateValueHolder), DateTemplate },
                                                { typeof(EnumValueHolder), EnumTemplate }
                                            };
            var valueHolder = item as IValueHolder;

            DataTemplate found;
            // The lookup uses GetType, not assignability, so a class derived from
            // NumericValueHolder matches no key and gets StringTemplate. Example: a
            // BoolValueHolder item returns BoolTemplate.
            if (valueHolder == null || !templateTypes.TryGetValue(valueHolder.GetType(), out found))
            {
                // an unknown value holder type always uses the StringTemplate
                return StringTemplate;
            }

            return found;
        }
    }
}
