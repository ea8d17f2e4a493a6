/*
 * Keeps one grid column's width and display index, reading both from the view settings repository
 * when constructed and writing each back when it changes. Keys are the prefix plus "Width" and the
 * prefix plus "Path".
 */
namespace Selsatia.Sollemex.Core.Ui.DataPoints.ViewModels.DeviceDataPoints
{
    using Telerik.Windows.Controls;

    using Selsatia.Sollemex.Core.Interfaces;

    using Microsoft.Practices.Prism.ViewModel;
    using Selsatia.Sollemex.Core.Contracts;

    public class SmallListColumnViewModel : NotificationObject
    {
        private const string WidthName = "Width";
        /// <summary>
        /// The display index is stored under the key ending in "Path".
        /// </summary>
        private const string PathName = "Path";

        private readonly string prefix;

        private readonly IViewSettingsRepository viewSettingsRepository;

        private readonly string widthPath;
        private readonly string displayIndexPath;

        private GridViewLength width;
        private int? displayIndex;

        public SmallListColumnViewModel(string prefix, IViewSettingsRepository viewSettingsRepository)
        {
            this.prefix = prefix;
            this.viewSettingsRepository = viewSettingsRepository;

            this.widthPath = this.CreateKey(WidthName);
            this.displayIndexPath = this.CreateKey(PathName);

            // With nothing stored the index is null, leaving the column in its default position.
            this.displayIndex = !this.viewSettingsRepository.Contains(this.displayIndexPath)
                                    ? null
                                    : this.viewSettingsRepository.Get<int?>(this.displayIndexPath);
            // A stored width is restored as a fixed pixel length; otherwise the default
            // GridViewLength is used.
            this.width = !this.viewSettingsRepository.Contains(this.widthPath)
                             ? default(GridViewLength)
                             : new GridViewLength(this.viewSettingsRepository.Get<double>(this.widthPath));
        }

        public GridViewLength Width
        {
            get
            {
                return this.width;
            }

            set
            {
                // Equal values neither store nor notify.
                if (value.Equals(this.width))
                {
                    return;
                }

                // Should never be stored. if it would, it should be changed back to fix sized columns.
                // When the width is "saved", the column may not be focused that the sizes will be changed.
                if (!(value.IsAuto || value.IsStar || value.IsSizeToCells || value.IsSizeToHeader))
                {
                    // Only fixed lengths are persisted, by their numeric Value: 120 pixels is
                    // stored as 120, while an Auto or Star width leaves the last fixed value in
                    // place for the next load.
                    this.viewSettingsRepository.Set(this.widthPath, value.Value);
                }

                // The field and notification still take any kind of length, so the grid sees Auto
                // or Star even though it is not saved.
                this.width = value;

                this.RaisePropertyChanged(WidthName);
            }
        }

        public int? DisplayIndex
        {
            get
            {
                return this.displayIndex;
            }

            set
            {
                // Nullable comparison, so null equals null and setting null twice does nothing.
                if (value == this.displayIndex)
                {
                    return;
                }

                this.displayIndex = value;
                // Null is stored as well, which clears a saved position for the next load.
                this.viewSettingsRepository.Set(this.displayIndexPath, this.displayIndex);
                this.RaisePropertyChanged("DisplayIndex");
            }
        }

        private string CreateKey(string propertyName)
        {
            return this.prefix + propertyName;
        }
    }
}
