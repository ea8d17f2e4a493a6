/*
 * Builds the selectable icon list from the IconNames resources. Keys come from the en-US resource
 * set, the text comes from the current UI culture with the en-US value as fallback, and the icon
 * number is parsed from the key's last underscore-separated part. Each element gets the resolver's
 * brush for that number or a default brush, and the list is sorted by display text. Lookups go by
 * icon number, not by position.
 */
namespace Selsatia.Sollemex.Modules.Visualization.ViewModels
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Media;

    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Icons;
    using Selsatia.Sollemex.Resources.Icons;
    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Universal.Extensions;
    using Selsatia.Sollemex.Universal.Interfaces;

    public class VisualizationElementsCollection : IVisualizationElementsCollection
    {
        private const string IconBrushNameDefault = "SelsatiaIconTodo";
        /// <summary>
        /// Factory taking the display text, brush and icon number, in that order.
        /// </summary>
        private Func<string, DrawingBrush, int, IVisualizationElement> createVisualizationElement;
        private readonly ICollection<IVisualizationElement> viewModelList = new Collection<IVisualizationElement>();

        public VisualizationElementsCollection(
            IApplication application, 
            IVisualizationIconResolver visualizationIconResolver,
            Func<string, DrawingBrush, int, IVisualizationElement> createVisualizationElement)
        {
            this.createVisualizationElement = createVisualizationElement;
            var tResourceSet = IconNames.ResourceManager.GetResourceSet(new CultureInfo("en-US"), true, true);
            var cResourceSet = IconNames.ResourceManager.GetResourceSet(CultureInfo.CurrentUICulture, true, true);
            
            foreach (var dictionaryEntry in tResourceSet.Cast<DictionaryEntry>()
                .Where(entry => entry.Value is string))
            {
                var localizedText = cResourceSet.GetString(dictionaryEntry.Key.ToString());
                if (localizedText is null || localizedText.IsEmpty())
                {
                    localizedText = dictionaryEntry.Value as string;
                }
                // A key such as Name_12 yields 12. A suffix that is not an integer makes int.Parse
                // throw and stops construction.
                var icon = int.Parse(dictionaryEntry.Key.ToString().Split('_').Last());
                var iconBrush = visualizationIconResolver.GetIcon(icon) ??
                                application.TryFindResource<DrawingBrush>(IconBrushNameDefault);
                var element = this.createVisualizationElement(localizedText, iconBrush, icon);
                viewModelList.Add(element);
            }

            // Replaces the unsorted collection, so Items returns this list in text order.
            this.viewModelList = this.viewModelList.OrderBy(ve => ve.Text).ToList();
        }

        public ICollection<IVisualizationElement> Items => this.viewModelList;

        public IVisualizationElement this[int index] =>
            viewModelList.SingleOrDefault(ve => ve.IconId == index);

        public string GetTextBy(string iconIdString)
        {
            if (int.TryParse(iconIdString, out var icon))
            {
                return this[icon]?.Text;
            }

            // Non-numeric input gives an empty string, while an unknown number gives null from the
            // indexer.
            return string.Empty;
        }
    }
}
