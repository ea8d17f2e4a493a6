/*
 * Parses credentials text of the form 'MAC: <mac> PWD: <password>'. The regex check comes first.
 * On a match, spaces are removed, the MAC is cut out from between the two identifiers, and the
 * password is everything after 'PWD:'. Text that doesn't match returns false with default
 * credentials. Matching text whose MAC fails validation returns true with UnknownDeviceType, and a
 * full parse returns true with Success.
 */
using System;
using System.Text.RegularExpressions;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Device.Credentials;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Model;
using log4net;

namespace Selsatia.Sollemex.Core.Device.Credentials
{
  /// <summary>
  /// The implementation of <see cref="IDeviceCredentialsProvider"/> for credentials with mac and
  /// password string in the format <c>MAC: {'mac-address'} PWD: {'password'}</c>.
  /// </summary>
  public class DeviceCredentialsMacAndPasswordProvider : IDeviceCredentialsProvider
  {
    private static readonly string MacAddressIdentifier = "MAC:";
    private static readonly string PasswordIdentifier = "PWD:";

    /// <summary>
    /// Anchored at both ends: six hex pairs, optionally separated by ':', '.' or '-', at most one
    /// whitespace character after each part, and a password of any run of non-whitespace, including
    /// none, so 'MAC:001122334455PWD:' matches with an empty password.
    /// </summary>
    private static readonly Regex SyntaxExpression = 
      new Regex("^" + MacAddressIdentifier + "\\s?([A-Fa-f0-9]{2}[:.-]?){5}[A-Fa-f0-9]{2}\\s?" + PasswordIdentifier + "\\s?\\S*$");

    private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(DeviceCredentialsMacAndPasswordProvider));

    private const string Separator = " ";

    /// <inheritdoc/>
    public int Version => 3;

    /// <inheritdoc />
    public bool TryGetCredentials(IPhysicalDeviceModel device, out IDeviceCredentials credentials)
    {
      // A null content makes Regex.IsMatch throw ArgumentNullException rather than return false.
      return TryGetCredentialsInternal(device.DeviceCredentialsContent, out credentials);
    }

    /// <inheritdoc />
    public bool TryValidateCredentials(
      IPhysicalDeviceModel device, 
      string credentials, 
      out DeviceCredentialsResult result)
    {
      if (TryGetCredentialsInternal(credentials, out IDeviceCredentials deviceCredentials))
      {
        result = deviceCredentials.Result;
        return true;
      }

      result = DeviceCredentialsResult.WrongSyntax;
      return false;
    }

    private bool TryGetCredentialsInternal(string content, out IDeviceCredentials credentials)
    {
      if (SyntaxExpression.IsMatch(content))
      {
        // Only spaces are removed, so a tab allowed by the regex's \s stays in the fragment.
        var fragment = content.Replace(Separator, string.Empty);

        var mac = GetMacAddress(fragment);
        if (mac != null)
        {
          var password = GetPassword(fragment);
          if (password != null)
          {
            credentials = new DeviceCredentialsWithMac
            {
              Result = DeviceCredentialsResult.Success,
              MacAddress = mac,
              Password = password
            };

            return true;
          }
        }

        Log.Error($"The expression '{content}' does match the expected expression but MAC and PW could not be received.");
        credentials = new DeviceCredentials{Result = DeviceCredentialsResult.UnknownDeviceType};
      }
      else
      {
        credentials = new DeviceCredentials();
      }

      // True exactly when the syntax matched, because only a non-matching input leaves Result at
      // WrongSyntax.
      return (DeviceCredentialsResult.WrongSyntax != credentials.Result);
    }

    private string GetMacAddress(string content)
    {
      // The regex anchors 'MAC:' at index 0, so macStart is 4. For 'MAC:00:11:22:33:44:55PWD:abc',
      // passwordStart is 21 and the 17 characters in between form the MAC.
      var macStart = content.IndexOf(MacAddressIdentifier, StringComparison.InvariantCulture) + 
        MacAddressIdentifier.Length;

      var passwordStart = content.IndexOf(PasswordIdentifier, StringComparison.InvariantCulture);
      if (passwordStart - macStart > 0)
      {
        var key = content.Substring(macStart, passwordStart - macStart);
        // Which separator forms pass is decided by MacAddress.IsValid, not by the regex.
        if (key != null && MacAddress.IsValid(key))
        {
          return key;
        }
      }

      Log.Debug($"Failed to get mac address from '{content}'.");
      return null;
    }

    private string GetPassword(string content)
    {
      // The regex guarantees that 'PWD:' is present, so this is its index plus four; in the
      // example above, 21 + 4 = 25 yields 'abc', and an empty password yields an empty string, not
      // null.
      var passwordStart = content.IndexOf(PasswordIdentifier, StringComparison.InvariantCulture) + 
                       PasswordIdentifier.Length;

      if (passwordStart > 0)
      {
        return content.Substring(passwordStart);
      }

      Log.Debug($"Failed to get password from '{content}'.");
      return null;
    }
  }
}
