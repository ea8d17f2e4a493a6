/*
 * Edits the currently opened project's general settings: NTP time sync, update interval, time
 * zone, and a geographic position entered as one "latitude, longitude" text. RefreshViewModelData
 * loads values from the project model and subscribes to its property changes, so model changes
 * flow back into the view model. User edits pass through validation in the property setters. Three
 * commands then write the model through a short-lived repository and save it with a description
 * key and localized arguments. Leaving the tab drops validation errors and unsaved interval and
 * degree edits.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Input;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Mvvm;
using Selsatia.Sollemex.Resources;
using System.Text.RegularExpressions;

namespace Selsatia.Sollemex.Core.Ui.Project
{
    public class GeneralProjectSettingsViewModel : ValidatableBindableBase, IGeneralProjectSettingsViewModel
    {
        /// <summary>
        /// The bounds are inclusive, so a parsed value just outside them, such as latitude 90.5, is
        /// reported as unreasonable.
        /// </summary>
        private const double LongitudeMin = -180.0d;
        private const double LongitudeMax = 180.0d;
        private const double LatitudeMin = -90.0d;
        private const double LatitudeMax = 90.0d;

        /// <summary>
        /// The pattern expects "latitude, longitude" with up to two integer digits for latitude and
        /// up to three for longitude, e.g. "47.3769, 8.5417". The dot must be a literal '.', and
        /// range checks follow after splitting.
        /// </summary>
        private static readonly Regex DecimalDegreeExpression = new(@"^-?\d{1,2}(\.\d{1,6})?,\s?-?\d{1,3}(\.\d{1,6})?$");

        private readonly ITimeZoneProvider timeZoneProvider;
        private readonly IRepositoryFactory repositoryFactory;
        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly IPropertyObserverFactory propertyObserverFactory;

        private int updateInterval;
        /// <summary>
        /// UpdateDecimalDegrees writes this backing field directly, which skips both validation and
        /// change notification, so callers raise the notification themselves when the view must
        /// update.
        /// </summary>
        private string decimalDegrees;

        private string ntpServerAddress;

        public GeneralProjectSettingsViewModel(ICurrentProjectProvider currentProjectProvider, IPropertyObserverFactory propertyObserverFactory, ITimeZoneProvider timeZoneProvider, IRepositoryFactory repositoryFactory)
        {
            this.currentProjectProvider = currentProjectProvider;
            this.propertyObserverFactory = propertyObserverFactory;
            this.repositoryFactory = repositoryFactory;
            this.timeZoneProvider = timeZoneProvider;

            // This runs before the commands exist. Setting UpdateInterval here already validates
            // the stored value, so an interval of 0 or less shows an error at once.
            RefreshViewModelData();

            // The save command is enabled only while DecimalDegrees has no validation errors.
            SaveDecimalDegreesCommand = new RelayCommand(_ => SaveDecimalDegrees(), _ => !ErrorsContainer.GetErrors(() => DecimalDegrees).Any());
            SaveGeographicInformationCommand = new RelayCommand(SaveGeographicInformation);
            UpdateDateTimeConfigurationCommand = new RelayCommand(SaveTimeConfiguration);

            UpdateDecimalDegrees();
            UpdateSelectedTimeZone();

            // The degrees text was set without going through the property setter, so this explicit
            // notification is what makes the view show it.
            this.RaisePropertyChanged(() => DecimalDegrees, RaisePropertyChanged);
        }

        public ICommand UpdateDateTimeConfigurationCommand { get; }

        public bool IsTabSelected
        {
            get => Get<bool>();
            set
            {
                Set(value);
                // Switching away from the tab discards validation errors and restores the interval
                // and degrees from the model, so an unsaved invalid edit is not kept.
                if (!value)
                {
                    ResetValidationErrors();
                }
            }
        }

        public IProjectModel Model
        {
            get => Get<IProjectModel>();
            set => Set(value);
        }

        public ITimeZone SelectedTimeZone
        {
            get => Get<ITimeZone>();
            set => Set(value);
        }

        public bool NtpActive
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool HyperLinkSet
        {
            get => Get<bool>();
            set => Set(value);
        }

        public string DecimalDegrees
        {
            get => decimalDegrees;
            set
            {
                decimalDegrees = value;
                // Every assignment is validated before the change is announced.
                ValidateDecimalDegrees();
                RaisePropertyChanged();
            }
        }

        public IEnumerable<ITimeZone> TimeZones => timeZoneProvider.AllTimeZones;

        public string NtpServerAddress
        {
            get => ntpServerAddress;
            set
            {
                ntpServerAddress = value;
                RaisePropertyChanged();
            }
        }

        public int UpdateInterval
        {
            get => updateInterval;
            set
            {
                updateInterval = value;
                ValidateUpdateInterval();
                RaisePropertyChanged();
            }
        }

        public bool IsVisible => true;

        public ICommand SaveGeographicInformationCommand { get; }

        public ICommand SaveDecimalDegreesCommand { get; }
        public string Title => Resources.Resources.General;
        public string AutomationId => "GeneralProjectSettings";

        public void RefreshViewModelData()
        {
            // The listener collection is disposed and cleared first; observers are then registered
            // afresh for the model fetched on the next line.
            WeakEventListenerCollection.DisposeItemsAndClear();
            Model = currentProjectProvider.GetCurrentOpenedProject();

            UpdateInterval = Model.UpdateInterval;
            NtpActive = Model.NtpActive;
            NtpServerAddress = Model.NtpServerAddress;

            // Each observer copies one model property back into the view model when it changes on
            // the model. Assigning UpdateInterval this way also revalidates it.
            propertyObserverFactory.Create(Model, () => Model.TimeZoneId, _ => UpdateSelectedTimeZone()).Register(this);
            propertyObserverFactory.Create(Model, () => Model.UpdateInterval, _ => UpdateInterval = Model.UpdateInterval).Register(this);
            propertyObserverFactory.Create(Model, () => Model.NtpActive, _ => NtpActive = Model.NtpActive).Register(this);
            propertyObserverFactory.Create(Model, () => Model.NtpServerAddress, _ => NtpServerAddress = Model.NtpServerAddress).Register(this);
            // Only Latitude is observed; SaveDecimalDegrees sets Longitude first, so the rebuilt
            // text includes the new Longitude.
            propertyObserverFactory.Create(Model, () => Model.Latitude, _ =>
                                                                        {
                                                                            UpdateDecimalDegrees();
                                                                            this.RaisePropertyChanged(() => DecimalDegrees, RaisePropertyChanged);
                                                                        }).Register(this);
        }

        public void ResetValidationErrors()
        {
            ErrorsContainer.ClearErrors(() => DecimalDegrees);
            ErrorsContainer.ClearErrors(() => UpdateInterval);
            // UpdateInterval goes through its setter and is revalidated, while
            // UpdateDecimalDegrees only rewrites the backing field.
            UpdateInterval = Model.UpdateInterval;
            UpdateDecimalDegrees();
        }

        private void SaveTimeConfiguration(object param)
        {
            using IRepository context = repositoryFactory.CreateRepository();
            // The NTP flag and server address are copied to the model unconditionally, and the
            // server address becomes the saved change's argument.
            Model.NtpActive = NtpActive;
            Model.NtpServerAddress = NtpServerAddress;
            // An interval that failed validation is not written.
            if (!GetErrors(() => UpdateInterval).Any())
            {
                Model.UpdateInterval = UpdateInterval;
            }
            context.Update(Model);
            context.SaveChanges("ChangedNtpConfiguration", new LocalizationElement(Model.NtpServerAddress));
        }

        private void ValidateDecimalDegrees()
        {
            // Errors are rebuilt from scratch on each call, so an empty reasons list clears the
            // property's errors.
            ErrorsContainer.ClearErrors(() => DecimalDegrees);
            var reasons = new List<string>();

            if (!DecimalDegreeExpression.IsMatch(decimalDegrees))
            {
                reasons.Add(Resources.Resources.InvalidGeoDataInput);
            }
            else
            {
                // Example: "95.5, 10" matches the pattern and splits into "95.5" and "10", and
                // latitude 95.5 exceeds 90, so UnreasonableGeoData is added. "12,200" fails on
                // longitude instead.
                var latitudeAndLongitude = LatitudeAndLongitude();
                // The pattern allows exactly one comma, so matched text yields two parts; the else
                // branch reports an error for any other count.
                if (latitudeAndLongitude.Length == 2)
                {
                    ValidateDecimalDegreeValue(latitudeAndLongitude[0], LatitudeMin, LatitudeMax, Resources.Resources.UnreasonableGeoData, reasons);
                    ValidateDecimalDegreeValue(latitudeAndLongitude[1], LongitudeMin, LongitudeMax, Resources.Resources.UnreasonableGeoData, reasons);
                }
                else
                {
                    reasons.Add(Resources.Resources.InvalidGeoDataInput);
                }
            }
            ErrorsContainer.SetErrors(() => DecimalDegrees, reasons);
        }

        /// <summary>
        /// Splits on commas and trims each part, so "10.5, 20" gives "10.5" and "20"; these trimmed
        /// strings are what the model stores.
        /// </summary>
        private string[] LatitudeAndLongitude() => decimalDegrees.Split(',').Select(text => text.Trim()).ToArray();

        private void ValidateDecimalDegreeValue(string value, double minimum, double maximum, string message, List<string> reasons)
        {
            // Parsing uses the invariant culture, so '.' is read as the decimal separator whatever
            // the UI culture is. A value that does not parse adds no reason here.
            if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out var degreeValue))
            {
                if (degreeValue > maximum || degreeValue < minimum)
                {
                    reasons.Add(message);
                }
            }
        }

        private void ValidateUpdateInterval()
        {
            ErrorsContainer.ClearErrors(() => UpdateInterval);
            var reasons = new List<string>();
            // Zero and negative intervals are rejected; any positive value passes.
            if (updateInterval <= 0)
            {
                reasons.Add(Resources.Resources.UpdateIntervalValidationError);
            }

            ErrorsContainer.SetErrors(() => UpdateInterval, reasons);
        }

        private void SaveDecimalDegrees()
        {
            // This repeats the command's CanExecute check, so a direct call with invalid text
            // writes nothing.
            if (!GetErrors(() => DecimalDegrees).Any())
            {
                var latitudeLongitude = LatitudeAndLongitude();
                // Coordinates are stored as the trimmed text parts, not as numbers.
                Model.Longitude = latitudeLongitude[1];
                Model.Latitude = latitudeLongitude[0];
                using IRepository context = repositoryFactory.CreateRepository();
                context.Update(Model);
                context.SaveChanges("ChangedGeographicInformation", new LocalizationElement(latitudeLongitude[0]), new LocalizationElement(latitudeLongitude[1]));
            }
        }

        private void SaveGeographicInformation(object param)
        {
            // Nothing is saved when the selection equals the model's current time zone.
            if (SelectedTimeZone.TimeZoneId != Model.TimeZoneId)
            {
                // The old id is captured before it is overwritten, so the saved change can name
                // both the previous and the new time zone by display name.
                var before = Model.TimeZoneId;
                Model.TimeZoneId = SelectedTimeZone.TimeZoneId;
                using IRepository context = repositoryFactory.CreateRepository();
                context.Update(Model);
                context.SaveChanges("UpdateTimeZone", new LocalizationElement(timeZoneProvider.GetTimeZoneDisplayName(before)), new LocalizationElement(timeZoneProvider.GetTimeZoneDisplayName(Model.TimeZoneId)));
            }
        }

        /// <summary>
        /// Example: Latitude "47.1" and Longitude "8.2" give "47.1, 8.2"; a blank Longitude leaves
        /// only the latitude text.
        /// </summary>
        private void UpdateDecimalDegrees() => decimalDegrees = string.IsNullOrWhiteSpace(Model.Longitude) ? Model.Latitude : Model.Latitude + ", " + Model.Longitude;

        private void UpdateSelectedTimeZone()
        {
            // An id of 0 and an id not found among the available zones both fall back to the zone
            // with id 133.
            if (Model.TimeZoneId == 0)
            {
                SelectedTimeZone = timeZoneProvider.AllTimeZones.FirstOrDefault(atz => atz.TimeZoneId == 133);
            }
            else
            {
                SelectedTimeZone = timeZoneProvider.AllTimeZones.FirstOrDefault(atz => atz.TimeZoneId == Model.TimeZoneId)
                                   ?? timeZoneProvider.AllTimeZones.FirstOrDefault(atz => atz.TimeZoneId == 133);
            }

            this.RaisePropertyChanged(() => SelectedTimeZone, RaisePropertyChanged);
        }
    }
}
