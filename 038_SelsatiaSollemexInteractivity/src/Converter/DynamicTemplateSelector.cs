/*
 * Picks a DataTemplate by matching an item's runtime type against an ordered list of
 * Type/DataTemplate pairs found on the container through the inherited attached Templates
 * property. Template keeps both halves as dependency properties so they can be set in XAML.
 * SelectTemplate hands back the template of the first pair that fits, and falls back to the base
 * selector when the container is not a UIElement, carries no or an empty collection, or nothing
 * matches.
 */
using System.Windows;
using System.Windows.Controls;

namespace Selsatia.Sollemex.Interactivity.Converter
{
  public class TemplateCollection : System.Collections.Generic.List<Template>
  {
  }

  public class Template : DependencyObject
  {
    public static readonly DependencyProperty ValueProperty =
        DependencyProperty.Register("Value", typeof(System.Type), typeof(Template));

    public static readonly DependencyProperty DataTemplateProperty =
        DependencyProperty.Register("DataTemplate", typeof(DataTemplate), typeof(Template));

    public System.Type Value
    {
      get { return (System.Type)GetValue(ValueProperty); }
      set { SetValue(ValueProperty, value); }
    }

    public DataTemplate DataTemplate
    {
      get { return (DataTemplate)GetValue(DataTemplateProperty); }
      set { SetValue(DataTemplateProperty, value); }
    }
  }

  public class DynamicTemplateSelector : DataTemplateSelector
	{
		/// <summary>
		/// Attached and inherited, so setting Templates on an ancestor reaches every container
		/// below it. An element that neither sets nor inherits a collection gets its own when
		/// first read.
		/// </summary>
		public static readonly DependencyProperty TemplatesProperty =
				DependencyProperty.RegisterAttached("Templates", typeof(TemplateCollection),
				typeof(DynamicTemplateSelector), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));

		public static TemplateCollection GetTemplates(UIElement element)
		{
			// GetValue already returns an inherited collection, so a new one is only created when
			// none is set or inherited; storing it makes it a local value that shadows any
			// collection set on an ancestor later.
			var collection = (TemplateCollection)element.GetValue(TemplatesProperty);
			if (collection == null)
			{
				collection = new TemplateCollection();
				element.SetValue(TemplatesProperty, collection);
			}
			return collection;
		}

		public static void SetTemplates(UIElement element, TemplateCollection collection)
		{
			element.SetValue(TemplatesProperty, collection);
		}

		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			if (!(container is UIElement))
				return base.SelectTemplate(item, container);

			// Reads the property directly instead of through GetTemplates, so selecting never
			// creates an empty collection on the container.
			var templates = (TemplateCollection)container.GetValue(TemplatesProperty);
			if (templates == null || templates.Count == 0)
				return base.SelectTemplate(item, container);

			foreach (var template in templates)
			{
				// IsInstanceOfType also accepts derived types and implemented interfaces, so with
				// overlapping entries list order decides; a null item fits no entry and reaches
				// the base selector.
				if (template.Value.IsInstanceOfType(item))
				{
					return template.DataTemplate;
				}
			}

			return base.SelectTemplate(item, container);
		}
	}
}
