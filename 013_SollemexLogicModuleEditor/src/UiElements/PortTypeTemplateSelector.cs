/*
 * Chooses a DataTemplate for a port view model from the port's effective type. Fixed templates are
 * set as properties, and extra named templates are given as XAML content. Every call builds a
 * selection algorithm from three parts: the named templates, a map from port type classes to
 * templates, and StringTemplate as the default. Items that are not LogicPortViewModel always get
 * StringTemplate.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Sollemex.LogicModule.Editor.Utility;
using Sollemex.LogicModule.Editor.ViewModels;
using LogicModule.ObjectModel.TypeSystem;
using LogicModule.ObjectModel.TypeSystem.Internal;

namespace Sollemex.LogicModule.Editor.UiElements
{
    /// <summary>
    /// With this attribute, child elements written inside the selector in XAML are added to
    /// NamedTemplates.
    /// </summary>
    [ContentProperty("NamedTemplates")]
    public class PortTypeTemplateSelector : DataTemplateSelector
    {
        public PortTypeTemplateSelector()
        {
            NamedTemplates = new Collection<PortTypeTemplate>();
        }

        public DataTemplate BoolTemplate { get; set; }
        public DataTemplate DataPointTemplate { get; set; }
        public DataTemplate DateTimeTemplate { get; set; }
        public DataTemplate EnumTemplate { get; set; }
        public DataTemplate FloatTemplate { get; set; }

        public DataTemplate IntTemplate { get; set; }

        public Collection<PortTypeTemplate> NamedTemplates { get; private set; }

        public DataTemplate StringTemplate { get; set; }
        public DataTemplate StructTemplate { get; set; }
        public DataTemplate TimeSpanTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The algorithm is rebuilt on every call, so later changes to the template properties
            // or to NamedTemplates are picked up. ToDictionary throws ArgumentException if two
            // named templates share a Name. The int, ushort, byte and uint port types all share
            // IntTemplate, and DoublePortType uses FloatTemplate.
            algorithm = new PortTypeSelectionAlgorithm<DataTemplate>
            {
                NamedDictionary = NamedTemplates.ToDictionary(template => template.Name, template => template.Template),
                TypedDictionary =
                    new System.Collections.Generic.Dictionary<System.Type, DataTemplate>
                    {
                        {typeof (TimeSpanPortType), TimeSpanTemplate},
                        {typeof (DoublePortType), FloatTemplate},
                        {typeof (BoolPortType), BoolTemplate},
                        {typeof (IntPortType), IntTemplate},
                        {typeof (UShortPortType), IntTemplate},
                        {typeof (BytePortType), IntTemplate},
                        {typeof (UIntPortType), IntTemplate},
                        {typeof (StringPortType), StringTemplate},
                        {typeof (DataPointPortType), DataPointTemplate},
                        {typeof (StructPortType), StructTemplate},
                        {typeof (DateTimePortType), DateTimeTemplate},
                        {typeof (EnumPortType), EnumTemplate}
                    },
                DefaultValue = StringTemplate
            };

            // Any item that is not a port view model, including null, falls back to StringTemplate
            // before the algorithm is used.
            var viewModel = item as LogicPortViewModel;

            if (viewModel == null)
            {
                return StringTemplate;
            }

            return algorithm.Select(viewModel.RelevantPort.EffectivePortType);
        }

        /// <summary>
        /// This field holds only the algorithm built by the most recent call, and each
        /// SelectTemplate call replaces it.
        /// </summary>
        private PortTypeSelectionAlgorithm<DataTemplate> algorithm;
    }
}
