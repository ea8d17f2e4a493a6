/*
 * Backs a settings tab that edits the current project's coordinates, time zone, NTP settings,
 * update interval, VPN ports and portal options, and writes each change to a repository. The
 * constructor takes the opened project as Model, copies some values into local fields that the
 * view edits, and registers observers so later Model changes flow back into those fields.
 * Coordinates, interval and ports are validated in their setters through the ErrorsContainer, and
 * their save methods write only when no errors remain. Each save opens a short-lived repository,
 * updates Model and calls SaveChanges with a key and LocalizationElement arguments. Deselecting
 * the tab clears the errors and reloads the edited fields from Model.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using System.Windows.Input;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Mvvm;

namespace Selsatia.Sollemex.Core
{
   public class GeneralProjectSettingsViewModel : ValidatableBindableBase, IGeneralProjectSettingsViewModel
   {
      /// <summary>
      /// Bounds for the range check are inclusive: a value equal to a bound passes, so 180 and -90
      /// are accepted while 180.5 is not.
      /// </summary>
      private const double LongitudeMin = -180;
      private const double LongitudeMax = 180;
      private const double LatitudeMin = -90;
      private const double LatitudeMax = 90;
      /// <summary>
      /// Latitude takes up to 2 integer digits and longitude up to 3, each with at most 6 decimals,
      /// split by a comma and one optional space. The dot must be a literal '.', and range checks
      /// parse with the invariant culture afterwards.
      /// </summary>
      private static readonly Regex DecimalDegreeExpression = new Regex(@"^-?\d{1,2}(\.\d{1,6})?,\s?-?\d{1,3}(\.\d{1,6})?$");
      private readonly ITimeZoneProvider timeZoneProvider;
      private readonly IRepositoryFactory repositoryFactory;
      /// <summary>
      /// updateInterval, vpnInstallerPort and vpnUserPort hold unsaved edits; they reach Model only
      /// through their save methods, and only when their error lists are empty.
      /// </summary>
      private int updateInterval;
      /// <summary>
      /// Text form "latitude, longitude" edited by the view; UpdateDecimalDegrees rebuilds it from
      /// Model, and only SaveDecimalDegrees splits it back into Model.Latitude and Model.Longitude.
      /// </summary>
      private string decimalDegrees;
      private int vpnInstallerPort;
      private int vpnUserPort;
      private string ntpServerAddress;

      public GeneralProjectSettingsViewModel(ICurrentProjectProvider currentProjectProvder, IPropertyObserverFactory propertyObserverFactory, ITimeZoneProvider timeZoneProvider, IRepositoryFactory repositoryFactory)
      {
         // Model must be set first, because the field copies, the observers and
         // UpdateDecimalDegrees below all read it.
         Model = currentProjectProvder.GetCurrentOpenedProject();
         // Fields are assigned directly, bypassing the setters, so the initial Model values are
         // not validated on load.
         updateInterval = Model.UpdateInterval;
         vpnInstallerPort = Model.VpnInstallerPort;
         vpnUserPort = Model.VpnUserPort;
         this.repositoryFactory = repositoryFactory;
         this.timeZoneProvider = timeZoneProvider;

         // Rebuilds the coordinate text from both Model values whenever Model.Latitude changes,
         // discarding any unsaved edit in DecimalDegrees.
         propertyObserverFactory.Create(Model, () => Model.Latitude, ignore =>
                                                    {
                                                       UpdateDecimalDegrees();
                                                       OnPropertyChanged(() => DecimalDegrees);
                                                    }).Register(this);

         propertyObserverFactory.Create(Model, () => Model.TimeZoneId, ignore => { UpdateSelectedTimeZone(); }).Register(this);
         // Goes through the UpdateInterval setter, so an incoming Model value is validated and
         // announced, unlike the direct field copy above.
         propertyObserverFactory.Create(Model, () => Model.UpdateInterval, ignore => { UpdateInterval = Model.UpdateInterval; }).Register(this);
         propertyObserverFactory.Create(Model, () => Model.NtpActive, ignore => { NtpActive = Model.NtpActive; }).Register(this);
         propertyObserverFactory.Create(Model, () => Model.NtpServerAddress, ignore => { NtpServerAddress = Model.NtpServerAddress; }).Register(this);

         // NTP values go through their setters so the view is notified; no validation exists for
         // them.
         NtpActive = Model.NtpActive;
         NtpServerAddress = Model.NtpServerAddress;
         // Each command wraps one save method; UpdateDateTimeConfigurationCommand hands its
         // parameter to SaveTimeConfiguration, which ignores it.
         SaveDecimalDegreesCommand = new RelayCommand(ignore => { SaveDecimalDegrees(); }, false);
         SavePortalServerCommand = new RelayCommand(ignore => { SavePortalServer(); }, false);
         SavePortalPasswordCommand = new RelayCommand(ignore => { SavePortalPassword(); }, false);
         SaveUpdateIntervalCommand = new RelayCommand(ignore => { SaveUpdateInterval(); }, false);
         SaveUseOpenVPNCommand = new RelayCommand(ignore => { SaveUseOpenVPN(); }, false);
         SaveUseSelsatiaPortalCommand = new RelayCommand(ignore => { SaveUseSelsatiaPortal(); }, false);
         SavePortalHostNameCommand = new RelayCommand(ignore => { SavePortalHostName(); }, false);
         SaveVpnServerNameCommand = new RelayCommand(ignore => { SaveVpnServerName(); }, false);
         SaveVpnInstallerPortCommand = new RelayCommand(ignore => { SaveVpnInstallerPort(); }, false);
         SaveVpnUserPortCommand = new RelayCommand(ignore => { SaveVpnUserPort(); }, false);
         SaveGeographicInformationCommand = new RelayCommand(ignore => { SaveGeographicInformation(); }, false);
         UpdateDateTimeConfigurationCommand = new RelayCommand(SaveTimeConfiguration, false);

         // Builds the initial text without validating it, then raises the change notification
         // once, since UpdateDecimalDegrees writes the field, not the property.
         UpdateDecimalDegrees();
         UpdateSelectedTimeZone();
         OnPropertyChanged(() => DecimalDegrees);
      }

      public ICommand SavePortalServerCommand { get; }
      public ICommand SavePortalPasswordCommand { get; }
      public ICommand SaveUpdateIntervalCommand { get; }

      public ICommand SaveUseSelsatiaPortalCommand { get; }

      public ICommand SaveUseOpenVPNCommand { get; }

      public ICommand UpdateDateTimeConfigurationCommand { get; }

      /// <summary>
      /// Setting this to false discards unsaved edits of the validated fields and their errors
      /// through ResetValidationErrors; setting it to true does nothing extra.
      /// </summary>
      public bool IsTabSelected 
      {
         get => Get<bool>();
         set
         {
            Set(value);
            if ( value==false )
            {
               ResetValidationErrors();
            }
         }
      }

      public IProjectModel Model { get => Get<IProjectModel>(); set => Set(value); }

      public ITimeZone SelectedTimeZone { get => Get<ITimeZone>(); set => Set(value); }

      public bool NtpActive { get => Get<bool>(); set => Set(value); }

      /// <summary>
      /// Every assignment re-runs validation before notifying, so the view gets the errors that
      /// belong to the text it has just received.
      /// </summary>
      public string DecimalDegrees
      {
         get => decimalDegrees;
         set
         {
            decimalDegrees = value;
            ValidateDecimalDegrees();
            OnPropertyChanged(() => DecimalDegrees);
         }
      }

      public IEnumerable<ITimeZone> TimeZones => timeZoneProvider.AllTimeZones;

      public string NtpServerAddress
      {
         get => ntpServerAddress;
         set
         {
            ntpServerAddress = value;
            OnPropertyChanged(() => NtpServerAddress);
         }
      }

      /// <summary>
      /// Validation runs on every write, including writes coming from the Model observer.
      /// </summary>
      public int UpdateInterval
      {
         get => updateInterval;
         set
         {
            updateInterval = value;
            ValidateUpdateInterval();
            OnPropertyChanged(() => UpdateInterval);
         }
      }

      public ICommand SaveGeographicInformationCommand { get; }

      public ICommand SaveDecimalDegreesCommand { get; }
      public string Title => Resources.Resources.General;
      public ICommand SavePortalHostNameCommand { get; }
      public ICommand SaveVpnServerNameCommand { get; }
      public ICommand SaveVpnInstallerPortCommand { get; }
      public ICommand SaveVpnUserPortCommand { get; }

      /// <summary>
      /// Both VPN ports accept 1 to 62000; values outside that range block their save methods.
      /// </summary>
      public int VpnUserPort
      {
         get => vpnUserPort;
         set
         {
            vpnUserPort = value;
            ValidateVpnUserPort();
            OnPropertyChanged(() => VpnUserPort);
         }
      }

      public int VpnInstallerPort
      {
         get => vpnInstallerPort;
         set
         {
            vpnInstallerPort = value;
            ValidateVpnInstallerPort();
            OnPropertyChanged(() => VpnInstallerPort);
         }
      }

      /// <summary>
      /// Clears the four error lists, then reloads the edited fields from Model by writing the
      /// backing fields directly, so the restored values are not validated again. For example, a
      /// rejected port 70000 reverts to the port stored in Model.
      /// </summary>
      public void ResetValidationErrors()
      {
         ErrorsContainer.ClearErrors(() => DecimalDegrees);
         ErrorsContainer.ClearErrors(() => UpdateInterval);
         ErrorsContainer.ClearErrors(() => VpnUserPort);
         ErrorsContainer.ClearErrors(() => VpnInstallerPort);
         vpnUserPort = Model.VpnUserPort;
         vpnInstallerPort = Model.VpnInstallerPort;
         UpdateDecimalDegrees();
         updateInterval = Model.UpdateInterval;
      }

      /// <summary>
      /// Copies the NTP edits into Model inside the repository scope, then stores Model and passes
      /// the new server address as the change argument.
      /// </summary>
      private void SaveTimeConfiguration(object param)
      {
         using ( var repository = repositoryFactory.CreateRepository() )
         {
            Model.NtpActive = NtpActive;
            Model.NtpServerAddress = NtpServerAddress;
            repository.Update(Model);
            repository.SaveChanges("ChangedNtpConfiguration", new LocalizationElement(Model.NtpServerAddress, false));
         }
      }

      /// <summary>
      /// Starts from an empty list, adds a format error when the pattern fails and otherwise
      /// range-checks each part; an empty list leaves the property valid. Example: "95, 10" matches
      /// the pattern, but 95 exceeds LatitudeMax and gives UnreasonableGeoData, while "12.5;30"
      /// fails the pattern and gives InvalidGeoDataInput.
      /// </summary>
      private void ValidateDecimalDegrees()
      {
         ErrorsContainer.ClearErrors(() => DecimalDegrees);
         var reasons = new List<string>();
         if ( !DecimalDegreeExpression.IsMatch(decimalDegrees) )
            reasons.Add(Resources.Resources.InvalidGeoDataInput);
         else
         {
            var latitudeAndLongitude = LatitudeAndLongitude();
            // A match contains exactly one comma, so the split yields two parts; the else branch
            // only guards the index access.
            if ( latitudeAndLongitude.Length == 2 )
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

      private string[] LatitudeAndLongitude()
      {
         // Splits on the comma and trims the optional space, so "48.1, 11.5" gives "48.1" and
         // "11.5".
         return decimalDegrees.Split(',').Select(text => text.Trim()).ToArray();
      }

      /// <summary>
      /// Adds the message only when the text parses and lies outside the inclusive range; text that
      /// fails to parse adds nothing, which leaves format errors to the regex. The same routine
      /// serves latitude and longitude.
      /// </summary>
      private void ValidateDecimalDegreeValue(string value, double minimum, double maximum, string message, List<string> reasons)
      {
         double longitude;
         if ( double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out longitude) && (longitude > maximum || longitude < minimum) )
            reasons.Add(message);
      }

      /// <summary>
      /// Any interval of zero or less is rejected; no upper bound is checked.
      /// </summary>
      private void ValidateUpdateInterval()
      {
         ErrorsContainer.ClearErrors(() => UpdateInterval);
         var reasons = new List<string>();
         if ( updateInterval <= 0 )
            reasons.Add(Resources.Resources.UpdateIntervalValidationError);
         ErrorsContainer.SetErrors(() => UpdateInterval, reasons);
      }

      private void ValidateVpnUserPort()
      {
         ErrorsContainer.ClearErrors(() => VpnUserPort);
         var reasons = new List<string>();
         // For example, 0 and 62001 are rejected, while 1 and 62000 are accepted.
         if ( vpnUserPort <= 0 || vpnUserPort > 62000 )
            reasons.Add(Resources.Resources.VpnUserPortValidationError);
         ErrorsContainer.SetErrors(() => VpnUserPort, reasons);
      }

      private void ValidateVpnInstallerPort()
      {
         ErrorsContainer.ClearErrors(() => VpnInstallerPort);
         var reasons = new List<string>();
         if ( vpnInstallerPort <= 0 || vpnInstallerPort > 62000 )
            reasons.Add(Resources.Resources.VpnInstallerPortValidationError);
         ErrorsContainer.SetErrors(() => VpnInstallerPort, reasons);
      }


      /// <summary>
      /// Validates again before saving, because the text may have been rebuilt from Model without
      /// validation; any error skips the write entirely.
      /// </summary>
      private void SaveDecimalDegrees()
      {
         ValidateDecimalDegrees();
         if ( !GetErrors(() => DecimalDegrees).Any() )
         {
            var latitudeAndLongitude = LatitudeAndLongitude();
            // Model values are stored as the trimmed text parts, not as parsed numbers. Longitude
            // is set first, so the Latitude observer rebuilds the text with the new Longitude.
            Model.Longitude = latitudeAndLongitude[1];
            Model.Latitude = latitudeAndLongitude[0];
            using ( var repository = repositoryFactory.CreateRepository() )
            {
               repository.Update(Model);
               repository.SaveChanges("ChangedGeographicInformation", new LocalizationElement(latitudeAndLongitude[0], false), new LocalizationElement(latitudeAndLongitude[1], false));
            }
         }
      }

      /// <summary>
      /// Reads the old display name before TimeZoneId is overwritten, so both the previous and the
      /// new zone name can be passed to SaveChanges.
      /// </summary>
      private void SaveGeographicInformation()
      {
         var oldTimeZoneDisplayName = timeZoneProvider.GetTimeZoneDisplayName(Model.TimeZoneId);
         Model.TimeZoneId = SelectedTimeZone.TimeZoneId;

         using ( var repository = repositoryFactory.CreateRepository() )
         {
            repository.Update(Model);
            repository.SaveChanges("UpdateTimeZone", new LocalizationElement(oldTimeZoneDisplayName, false), new LocalizationElement(timeZoneProvider.GetTimeZoneDisplayName(Model.TimeZoneId), false));
         }
      }

      /// <summary>
      /// Saves only while the port has no validation errors, like the interval and coordinate
      /// saves.
      /// </summary>
      private void SaveVpnUserPort()
      {
         if ( GetErrors(() => VpnUserPort).Any() )
            return;
         using ( var repository = repositoryFactory.CreateRepository() )
         {
            Model.VpnUserPort = VpnUserPort;
            repository.Update(Model);
            repository.SaveChanges("ChangedVpnUserPort", new LocalizationElement(Model.VpnUserPort.ToString(), false));
         }
      }

      private void SaveVpnInstallerPort()
      {
         if ( GetErrors(() => VpnInstallerPort).Any() )
            return;
         using ( var repository = repositoryFactory.CreateRepository() )
         {
            Model.VpnInstallerPort = VpnInstallerPort;
            repository.Update(Model);
            repository.SaveChanges("ChangedVpnInstallerPort", new LocalizationElement(Model.VpnInstallerPort.ToString(), false));
         }
      }

      /// <summary>
      /// This method and the save methods after it through SaveUseSelsatiaPortal change no Model
      /// field themselves; they persist Model as bound and pass its current value as the change
      /// argument.
      /// </summary>
      private void SaveVpnServerName()
      {
         using ( var repository = repositoryFactory.CreateRepository() )
         {
            repository.Update(Model);
            repository.SaveChanges("ChangedVpnServerName", new LocalizationElement(Model.VpnServerName, false));
         }
      }

      private void SavePortalHostName()
      {
         using ( var repository = repositoryFactory.CreateRepository() )
         {
            repository.Update(Model);
            repository.SaveChanges("ChangedPortalHostName", new LocalizationElement(Model.PortalHostName, false));
         }
      }

      private void SavePortalServer()
      {
         using ( var repository = repositoryFactory.CreateRepository() )
         {
            repository.Update(Model);
            repository.SaveChanges("ChangedPortalServer", new LocalizationElement(Model.PortalServer, false));
         }
      }

      private void SavePortalPassword()
      {
         using ( var repository = repositoryFactory.CreateRepository() )
         {
            repository.Update(Model);
            // Passes a fixed masked text instead of the password value.
            repository.SaveChanges("ChangedPortalPassword", new LocalizationElement("********", false));
         }
      }

      private void SaveUpdateInterval()
      {
         if ( !GetErrors(() => UpdateInterval).Any() )
         {
            using ( var repository = repositoryFactory.CreateRepository() )
            {
               // Skips the update when the edited value equals the stored one, so saving an
               // unchanged interval records nothing.
               if ( Model.UpdateInterval != updateInterval )
               {
                  Model.UpdateInterval = UpdateInterval;
                  repository.Update(Model);
                  repository.SaveChanges("ChangedUpdateInterval", new LocalizationElement(UpdateInterval.ToString(), false));
               }
            }
         }
      }

      private void SaveUseOpenVPN()
      {
         using ( var repository = repositoryFactory.CreateRepository() )
         {
            repository.Update(Model);
            repository.SaveChanges("ChangedUseOpenVPN", new LocalizationElement(Model.UseOpenVPN.ToString(), false));
         }
      }

      private void SaveUseSelsatiaPortal()
      {
         using ( var repository = repositoryFactory.CreateRepository() )
         {
            repository.Update(Model);
            repository.SaveChanges("ChangedUseSelsatiaPortal", new LocalizationElement(Model.UseSelsatiaPortal.ToString(), false));
         }
      }

      /// <summary>
      /// With a blank Longitude only Latitude is shown; otherwise the parts are joined with ", ",
      /// so "48.1" and "11.5" give "48.1, 11.5", which fits the pattern's optional space. Only the
      /// field is written, so callers raise the notification.
      /// </summary>
      private void UpdateDecimalDegrees()
      {
         decimalDegrees = string.IsNullOrWhiteSpace(Model.Longitude) ? Model.Latitude : $"{Model.Latitude}, {Model.Longitude}";
      }

      private void UpdateSelectedTimeZone()
      {
         // TimeZoneId 0 counts as unset and selects the zone with id 133; an id that AllTimeZones
         // lacks falls back to the same zone. If 133 is missing too, SelectedTimeZone becomes
         // null.
         if ( Model.TimeZoneId == 0 )
         {
            SelectedTimeZone = timeZoneProvider.AllTimeZones.FirstOrDefault(atz => atz.TimeZoneId == 133);
         }
         else
         {
            SelectedTimeZone = timeZoneProvider.AllTimeZones.FirstOrDefault(atz => atz.TimeZoneId == Model.TimeZoneId) ?? timeZoneProvider.AllTimeZones.FirstOrDefault(atz => atz.TimeZoneId == 133);
         }
         OnPropertyChanged(() => SelectedTimeZone);
      }
   }
}
