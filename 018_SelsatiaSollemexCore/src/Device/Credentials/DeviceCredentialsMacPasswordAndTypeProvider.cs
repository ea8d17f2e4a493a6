/*
 * Decodes a 46-character Base32 credentials code into a device type number, hardware revision, MAC
 * address, password and checksum; the code may carry a dash after each 12 characters. After the
 * regex and length checks, the type number is compared with the DeviceTypes table for the device's
 * Type before anything else is read. Binary fields are turned into hex text, while the password is
 * read as UTF-8. False is returned only for text that fails the regex; every later failure returns
 * true with credentials that describe it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Device.Credentials;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Model;
using log4net;
using Newtonsoft.Json;

namespace Selsatia.Sollemex.Core.Device.Credentials
{
  /// <summary>
  /// The implementation of <see cref="IDeviceCredentialsMacPasswordAndTypeProvider"/>. 
  /// The credentials has the following order <im>type</im>&lt;seperator>?<im>hw-revision</im><im>mac-address</im><im>password</im>.
  /// </summary>
  public class DeviceCredentialsMacPasswordAndTypeProvider : IDeviceCredentialsMacPasswordAndTypeProvider
  {
    private const string Separator = "-";

    private const int TypeLength = 4;
    private const int HwRevisionLength = 2;
    private const int MacAddressLength = 10;
    private const int PasswordLength = 26;
    private const int Crc16Length = 4;

    private static readonly int ContentMustLength =
      TypeLength + HwRevisionLength + MacAddressLength + PasswordLength + Crc16Length;

    /// <summary>
    /// Three 12-character alphanumeric groups, each optionally followed by '-', then 10 more: 46
    /// characters without dashes, matching ContentMustLength (4 + 2 + 10 + 26 + 4).
    /// </summary>
    private static readonly Regex SyntaxExpression = new Regex("^([a-zA-Z0-9]{12}-?){3}[a-zA-Z0-9]{10}$");

    private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(DeviceCredentialsMacPasswordAndTypeProvider));

    /// <summary>
    /// Maps a type number from the code to the device Type ids it may appear on; the code's type
    /// must list the Type of the device it is checked against.
    /// </summary>
    private static readonly IDictionary<int, string[]> DeviceTypes = new[]
      {
        new { Number = 4, DeviceTypeIds = new[] { "GIG1LXKXIP" } },
        new { Number = 8, DeviceTypeIds = new[] { "GIOSRVKX03" } }
      }
      .ToDictionary(entry => entry.Number, entry => entry.DeviceTypeIds);

    /// <inheritdoc/>
    public int Version => 4;

    /// <inheritdoc /> 
    public bool TryGetCredentials(IPhysicalDeviceModel device, out IDeviceCredentials credentials)
    {
      return TryGetCredentialsInternal(device, device.DeviceCredentialsContent, out credentials);
    }

    /// <inheritdoc />
    public bool TryValidateCredentials(
      IPhysicalDeviceModel device,
      string credentials,
      out DeviceCredentialsResult result)
    {
      if (TryGetCredentialsInternal(device, credentials, out IDeviceCredentials deviceCredentials))
      {
        result = deviceCredentials.Result;
        return true;
      }

      result = DeviceCredentialsResult.WrongSyntax;
      return false;
    }

    /// <inheritdoc />
    public bool TryGetDeviceTypeId(IPhysicalDeviceModel device, out int deviceTypeId)
    {
      // Single would throw if one Type id were listed under two numbers; in this table each id
      // appears under only one. An unlisted type gives Int32.MinValue and false.
      if (DeviceTypes.Any(entry => entry.Value.Contains(device.Type)))
      {
        deviceTypeId = DeviceTypes.Single(entry => entry.Value.Contains(device.Type)).Key;
        return true;
      }

      deviceTypeId = Int32.MinValue;
      return false;
    }
    
    private bool TryGetCredentialsInternal(IPhysicalDeviceModel device, string content, out IDeviceCredentials credentials)
    {
      if (SyntaxExpression.IsMatch(content))
      {
        var fragment = content.Replace(Separator, string.Empty);
        // Once dashes are removed, a matching string is always 46 characters, because the regex
        // admits dashes only as group separators.
        if (fragment?.Length == ContentMustLength)
        {
          var deviceType = GetDeviceType(fragment);
          if (deviceType != null)
          {
            var typeId = deviceType.GetValueOrDefault();
            // For example, type 4 read from a code for a device whose Type is 'GIOSRVKX03' is
            // rejected here, returning true with only TypeId set.
            if (!DeviceTypes.ContainsKey(typeId) ||
                !DeviceTypes[typeId].Contains(device.Type))
            {
              credentials = new DeviceCredentialsWithMacAndType
              {
                TypeId = typeId,
                Result = DeviceCredentialsResult.UnknownDeviceType
              };

              return true;
            }

            var mac = GetMacAddress(fragment);
            if (mac != null)
            {
              var password = GetPassword(fragment);
              if (password != null)
              {
                // Revision and checksum are read from the dash-free fragment, so their offsets
                // line up whether or not the string holds dashes.
                var hardwareRevision = GetHardwareRevision(fragment);
                if (hardwareRevision != null)
                {
                  var hardwareRevisionValue = hardwareRevision.GetValueOrDefault();
                  var crc16 = GetCrc16(fragment);
                  if (crc16 != null)
                  {
                    credentials = new DeviceCredentialsWithMacAndType
                    {
                      Result = DeviceCredentialsResult.Success,
                      MacAddress = mac,
                      Password = password,
                      TypeId = typeId,
                      HardwareRevision = hardwareRevisionValue,
                      Crc16 = crc16
                    };

                    return true;
                  }
                }

                // When the revision or checksum is unreadable, the MAC and password are still
                // returned as a plain Success without type data.
                Log.Warn($"Failed to receive advanced content from '{content}'.");
                credentials = new DeviceCredentialsWithMac
                {
                  Result = DeviceCredentialsResult.Success,
                  MacAddress = mac,
                  Password = password
                };

                return true;
              }
            }

            Log.Error($"Failed to receive mac address and password from '{content}'.");
            // When the MAC or password can't be decoded, true is still returned, with credentials
            // whose Result is left at its default.
            credentials = new DeviceCredentials();
            return true;
          }
        }

        Log.Error(
          $"The content '{content}' matches the expression but the device type " +
          "could not evaluated.");

        // Reached when the length check fails or the type field can't be turned into an int.
        credentials = new DeviceCredentials();
        return true;
      }

      credentials = new DeviceCredentials();
      return false;
    }

    private int? GetDeviceType(string content)
    {
      // Separator is '-', like BitConverter's byte separator, so this joins the hex pairs. The hex
      // digits are then parsed as a decimal int, so bytes 0x00 0x04 give '0004' and 4, while a
      // letter A–F makes TryParse fail and yields null.
      var deviceTypeValue = EncodeBinary(content.Substring(0, TypeLength))?.Replace(Separator, string.Empty);
      if (deviceTypeValue != null && int.TryParse(deviceTypeValue, out var type))
        return type;
      return null;

    }

    private string GetMacAddress(string content)
    {
      // Offset 6 skips the 4 type and 2 revision characters, so the 10 MAC characters run up to
      // index 15.
      const int start = TypeLength + 2;
      var macAddress = EncodeBinary(content.Substring(start, MacAddressLength));
      if (!MacAddress.IsValid(macAddress))
      {
        return null;
      }

      // IsValid sees BitConverter's dash form, but the returned form uses colons:
      // '00-11-22-33-44-55' becomes '00:11:22:33:44:55'.
      return macAddress.Replace("-", ":");
    }

    private int? GetHardwareRevision(string content)
    {
      var hardwareRevisionString = 
        EncodeBinary(content.Substring(TypeLength, HwRevisionLength))?.Replace(Separator, string.Empty);
      
      if(hardwareRevisionString != null && int.TryParse(hardwareRevisionString, out var hardwareRevision))
        return hardwareRevision;
      return null;
    }
    private string GetCrc16(string content)
    {
      // Follows type, revision, MAC and password (4 + 2 + 10 + 26 = 42), so this range
      // covers the final four characters; null when they are not Base32.
      const int start = TypeLength + HwRevisionLength + MacAddressLength + PasswordLength;
      return EncodeBinary(content.Substring(start, Crc16Length))?.Replace(Separator, string.Empty);
    }

    private string GetPassword(string content)
    {
      // Offset 16 covers type, revision and MAC (4 + 2 + 10); the 26 password characters end at
      // index 41, just before the checksum.
      const int start = TypeLength + MacAddressLength + 2;
      return EncodeString(content.Substring(start, PasswordLength));
    }

    private string EncodeString(string decoded)
    {
      // A failed Base32 conversion yields null, which the callers treat as an unreadable field.
      if (Base32Encoding.TryConvertToBytes(decoded, out var encoded))
      {
        return Encoding.UTF8.GetString(encoded);
      }

      return null;
    }

    private string EncodeBinary(string decoded)
    {
      if (Base32Encoding.TryConvertToBytes(decoded, out var encoded))
      {
        // Unlike EncodeString, this keeps the bytes as hex pairs instead of reading them as text.
        return BitConverter.ToString(encoded);
      }

      return null;
    }
  }
}
