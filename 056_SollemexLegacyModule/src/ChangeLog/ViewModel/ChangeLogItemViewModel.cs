/*
 * Base view model for one change-log entry: it wraps a required model and a group-header creator
 * and derives display values from them. Subclasses set Message, which raises PropertyChanged. The
 * timestamp text is recomputed on each read against the current UTC time, ChangeLogOrder sorts by
 * creation ticks, and the author color is picked from a lazily built list of dark named colors
 * shared by every instance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;

using Selsatia.Sollemex.Core.Interfaces.ViewModel;
using Selsatia.Sollemex.Models;
using Selsatia.Sollemex.Universal.Interfaces;

using Sollemex.LegacyModule.Contracts.ChangeLog;

namespace Sollemex.LegacyModule.ChangeLog.ViewModel
{
    public abstract class ChangeLogItemViewModel : IChangeLogItemViewModel
    {
        #region Static Fields

        /// <summary>
        /// Shared by every instance; filled on the first read of AvailableUserColors and then
        /// reused.
        /// </summary>
        private static List<string> availableUserColors;

        #endregion

        #region Fields
        private readonly IChangeLogItemModel model;
        private readonly IChangeLogItemsGroupHeaderCreator groupHeaderCreator;

        private string message = string.Empty;

        #endregion

        #region Constructors and Destructors

        public ChangeLogItemViewModel(
            IChangeLogItemModel model,
            IChangeLogItemsGroupHeaderCreator groupHeaderCreator)
        {
            // Both dependencies are required, since Id, the timestamp text and the author color
            // read them without further checks.
            if (model == null)
            {
                throw new ArgumentNullException("model");
            }

            if (groupHeaderCreator == null)
            {
                throw new ArgumentNullException("groupHeaderCreator");
            }

            this.model = model;
            this.groupHeaderCreator = groupHeaderCreator;
        }

        #endregion

        #region Public Events

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Public Properties

        public IIdObject Id
        {
            get
            {
                return Model.Id;
            }
        }

        public IChangeLogItemModel Model
        {
            get
            {
                return model;
            }
        }

        public string Message
        {
            get
            {
                return this.message;
            }

            set
            {
                this.message = value;
                OnPropertyChanged("Message");
            }
        }

        public string ChangeLogTimestamp
        {
            get
            {
                // Produced from the current UTC time and the creation time on every read rather
                // than cached.
                return this.groupHeaderCreator.Create(
                    DateTime.UtcNow,
                    this.model.Created);
            }
        }

        public long ChangeLogOrder
        {
            get
            {
                // Ticks give an integer sort key where a later Created time yields a larger value.
                return model.Created.Ticks;
            }
        }

        public string ChangeLogAuthorColor
        {
            get
            {
                // Maps each author to a fixed index in the color list: a hash of -7 with 20 colors
                // gives Abs(-7) = 7, then 7 % 20 = 7.
                var index = Math.Abs(Model.Author.GetHashCode()) % AvailableUserColors.Count;
                var color = this.AvailableUserColors[index];

                return color;
            }
        }

        public IList<string> AvailableUserColors
        {
            get
            {
                if (availableUserColors == null)
                {
                    availableUserColors = new List<string>();

                    // DeclaredOnly restricts the lookup to the static properties declared on Color
                    // itself, which are its named colors.
                    var propertyInfos = typeof(Color).GetProperties(BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly);

                    foreach (var propertyInfo in propertyInfos)
                    {
                        // Each property name is parsed as an HTML color name; GetBrightness
                        // returns the HSL lightness from 0 to 1, and only names below 0.4, the
                        // darker colors, are kept.
                        var brightness = ColorTranslator.FromHtml(propertyInfo.Name).GetBrightness();

                        if (brightness < 0.4)
                        {
                            availableUserColors.Add(propertyInfo.Name);
                        }
                    }
                }

                return availableUserColors;
            }
        }

        #endregion

        #region Methods

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
