/*
 * Encrypts and decrypts chosen XML element values inside project archive entries with a password.
 * ElementsToEncrypt names the targets: SdaAuthorizationKey on Device entities whose SystemType
 * element equals the converted KnxSda value, and PortalPassword on ConnectionConfiguration
 * entities. For each matching entry, the value is read, transformed, written back and the entry
 * saved. Overloads without a password use the cached password from the project password service. A
 * cryptography helper is created from the plain-text password for each value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Security;
using System.Security.Cryptography;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Security;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Types;
using log4net;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge
{
    public class EntryEncryptionService : IEntryEncryptionService
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(EntryEncryptionService));
        /// <summary>
        /// Turns the enum value into the string form compared against the SystemType element of
        /// Device entries.
        /// </summary>
        private static readonly TypeConverter SystemTypeConverter = TypeDescriptor.GetConverter(typeof(SystemTypeEnum));
        private readonly Func<string, ICryptographyHelper> cryptographyHelperCreator;
        private readonly IProjectPasswordService projectPasswordService;

        public EntryEncryptionService(Func<string, ICryptographyHelper> cryptographyHelperCreator, IProjectPasswordService passwordService)
        {
            this.cryptographyHelperCreator = cryptographyHelperCreator;
            projectPasswordService = passwordService;
        }

        /// <summary>
        /// Yields new descriptors on every enumeration, and each encrypt or decrypt pass walks both
        /// targets in this order.
        /// </summary>
        private static IEnumerable<ElementToEncrypt> ElementsToEncrypt
        {
            get
            {
                yield return new ElementToEncrypt(EntityType.Device, "SdaAuthorizationKey", "SystemType", SystemTypeConverter.ConvertToString(SystemTypeEnum.KnxSda));
                yield return new ElementToEncrypt(EntityType.ConnectionConfiguration, "PortalPassword");
            }
        }

        public void DecryptEntries(IEntries zipEntries, SecureString password)
        {
            foreach (var element in ElementsToEncrypt)
            {
                foreach (var entry in element.GetMatchingEntries(zipEntries))
                {
                    // Saving after setting the value makes the change part of the entry, so each
                    // matching entry is saved once per target element.
                    string newValueOfElement = DecryptElementValue(entry.GetElementValue(element.ElementName), password);
                    entry?.SetElementValue(element.ElementName, newValueOfElement);
                    entry?.Save();
                }
            }
        }

        public void DecryptEntries(IEntries zipEntries)
        {
            DecryptEntries(zipEntries, GetPassword());
        }

        public void EncryptEntries(IEntries zipEntries)
        {
            EncryptEntries(zipEntries, GetPassword());
        }

        public void EncryptEntries(IEntries zipEntries, SecureString password)
        {
            foreach (var element in ElementsToEncrypt)
            {
                foreach (var entry in element.GetMatchingEntries(zipEntries))
                {
                    string newValueOfElement = EncryptElementValue(entry.GetElementValue(element.ElementName), password);
                    entry?.SetElementValue(element.ElementName, newValueOfElement);
                    entry?.Save();
                }
            }
        }

        public string DecryptElementValue(string value)
        {
            return DecryptElementValue(value, GetPassword());
        }

        /// <summary>
        /// Any failure returns the input unchanged. A CryptographicException is logged as a value
        /// that was probably never encrypted, which lets already plain values pass through. If no
        /// helper creator is set, the result is null instead.
        /// </summary>
        public string DecryptElementValue(string value, SecureString password)
        {
            try
            {
                ICryptographyHelper helper = cryptographyHelperCreator?.Invoke(password.ToPlainText());
                return helper?.DecryptString(value);
            }
            catch (CryptographicException)
            {
                // We accept that the value could not be decrypted, that the value was already plain text.
                Log.Error("The given element value from project can not be decrypted. Reason: the value may not be encrypted before.");
            }
            catch (Exception e)
            {
                Log.Error("The given element value from project can not be decrypted.", e);
            }
            return value;
        }

        public string EncryptElementValue(string value)
        {
            return EncryptElementValue(value, GetPassword());
        }

        /// <summary>
        /// Unlike decryption, this catches nothing, so helper errors reach the caller. A missing
        /// helper gives null, and EncryptEntries then writes that null into the element.
        /// </summary>
        private string EncryptElementValue(string value, SecureString password)
        {
            var helper = cryptographyHelperCreator?.Invoke(password.ToPlainText());
            if (helper == null)
                return null;
            return helper.EncryptString(value);
        }

      /// <summary>
      /// Returns null when no password service is set.
      /// </summary>
      private SecureString GetPassword()
      {
        return projectPasswordService?.GetCachedPassword();
      }

    /// <summary>
    /// Describes one element to transform: the entity type it belongs to and an optional condition
    /// element whose value must match before an entry qualifies.
    /// </summary>
    private class ElementToEncrypt
        {
            private readonly string elementCondition;
            private readonly EntityType entityType;
            private readonly string expectedElementValue;

            public ElementToEncrypt(EntityType entityType, string elementName, string elementCondition = null, string expectedElementValue = null)
            {
                this.elementCondition = elementCondition;
                this.expectedElementValue = expectedElementValue;
                this.entityType = entityType;
                ElementName = elementName;
            }

            public string ElementName { get; }

            /// <summary>
            /// A null archive or a null entry list yields no entries. The query is lazy, so entries
            /// are filtered while the caller enumerates them.
            /// </summary>
            public IEnumerable<IEntry> GetMatchingEntries(IEntries zipEntries)
            {
                IEnumerable<IEntry> result =
                    from entry in zipEntries?.Entries ?? Array.Empty<IEntry>()
                    where entry.IsEntity && entry.EntityType == entityType && ConditionMatches(entry)
                    select entry;

                foreach (IEntry entry in result)
                {
                    yield return entry;
                }
            }

            private bool ConditionMatches(IEntry entry)
            {
                // The condition applies only when both the condition name and the expected value
                // are set. The comparison is ordinal, so a missing condition element (null) or a
                // value differing only in case excludes the entry.
                if (elementCondition != null && expectedElementValue != null)
                {
                    string valueInEntry = entry.GetElementValue(elementCondition);
                    if (!expectedElementValue.Equals(valueInEntry))
                        return false;
                }
                return true;
            }
        }
    }
}
