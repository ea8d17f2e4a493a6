using System.Windows;

namespace Sollemex.LogicModule.Editor.UiElements
{
    /// <summary>
    /// Associates a template name with the data template used for a port type.
    /// </summary>
    public class PortTypeTemplate
    {
        public PortTypeTemplate(string name, DataTemplate template)
        {
            Name = name;
            Template = template;
        }

        /// <summary>
        /// Lets XAML create instances and fill Name and Template through the setters.
        /// </summary>
        public PortTypeTemplate()
        {
        }

        public string Name { get; set; }

        public DataTemplate Template { get; set; }
    }
}
