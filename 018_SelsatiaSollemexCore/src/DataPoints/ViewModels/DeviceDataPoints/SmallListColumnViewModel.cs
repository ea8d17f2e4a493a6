/*
 * Holds one grid column's width and display index and saves them in the view-settings repository.
 * The keys are the prefix followed by "Width" or "Path". The constructor loads any stored values.
 * Each setter skips unchanged values, persists the new value, then raises change notification so a
 * bound column follows.
 */
using Selsatia.Sollemex.Universal.Interfaces;

using Microsoft.Practices.Prism.ViewModel;

using Telerik.Windows.Controls;

namespace Selsatia.Sollemex.Core.DataPoints.ViewModels.DeviceDataPoints
{
    public class SmallListColumnViewModel : NotificationObject
    {
        private const string WidthName = "Width";
        private const string PathName = "Path";
        private readonly string prefix;
        private readonly IViewSettingsRepository viewSettingsRepository;
        private readonly string widthPath;
        /// <summary>
        /// The display index is stored under the key ending in "Path".
        /// </summary>
        private readonly string displayIndexPath;
        private GridViewLength width;
        private int? displayIndex;

        public SmallListColumnViewModel(string prefix, IViewSettingsRepository viewSettingsRepository)
        {
            this.prefix = prefix;
            this.viewSettingsRepository = viewSettingsRepository;
            widthPath = CreateKey(WidthName);
            displayIndexPath = CreateKey(PathName);
            // With no stored entry the index stays null, so the column keeps its default order.
            displayIndex = this.viewSettingsRepository.Contains(displayIndexPath) ? this.viewSettingsRepository.Get<int?>(displayIndexPath) : null;
            // With no stored width the column uses default(GridViewLength).
            width = this.viewSettingsRepository.Contains(widthPath) ? new GridViewLength(this.viewSettingsRepository.Get<double>(widthPath)) : default(GridViewLength);
        }

        public GridViewLength Width
        {
            get { return width; }
            set
            {
                // Returning on an equal value keeps repeated bindings from rewriting the same
                // width.
                if (value.Equals(width))
                {
                    return;
                }

                // Auto, star and size-to-cells or size-to-header widths are not persisted, because
                // only their numeric value would be saved and reload as a fixed width; the stored
                // value keeps the last fixed width.
                if (!value.IsAuto && !value.IsStar && !value.IsSizeToCells && !value.IsSizeToHeader)
                {
                    viewSettingsRepository.Set(widthPath, value.Value);
                }

                width = value;
                // The literal "Width" matches the property name, so bindings on Width are updated.
                RaisePropertyChanged(WidthName);
            }
        }

        public int? DisplayIndex
        {
            get { return displayIndex; }
            set
            {
                // Two nulls compare equal, so clearing an already null index does nothing; a new
                // null is persisted like any index.
                if (value == displayIndex)
                {
                    return;
                }

                displayIndex = value;
                viewSettingsRepository.Set(displayIndexPath, displayIndex);
                RaisePropertyChanged(() => DisplayIndex);
            }
        }

        private string CreateKey(string propertyName)
        {
            // For example, prefix "X.Name." and "Width" give "X.Name.Width".
            return prefix + propertyName;
        }
    }
}
