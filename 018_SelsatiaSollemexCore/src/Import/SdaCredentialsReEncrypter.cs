/*
 * Re-encrypts the SDA authorization key stored in the first user credentials entry of type Sda.
 * The key is decrypted with a helper keyed by the project's LogicalName, then encrypted again with
 * the helper created for a null key. Failures are logged as warnings and leave the stored key
 * unchanged.
 */
namespace Selsatia.Sollemex.Core.Import
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using Interfaces.Import;

	using log4net;

	using Contracts;
	using Contracts.Import;
	using Contracts.Projects;
	using Contracts.Utilities;
	using Contracts.UserCredentials.Service;

	using Universal.Extensions;
	using Universal.Interfaces.Helper;
	using Universal.Logging;

	using static Core.Contracts.SystemTypeEnum;

	internal class SdaCredentialsReEncrypter : ISdaCredentialsReEncrypter
	{
		private readonly Func<string, ICryptographyHelper> cryptographyHelper;
		private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(MajorChangeHandler37To38));

		public SdaCredentialsReEncrypter(Func<string, ICryptographyHelper> cryptographyHelper)
		{
			this.cryptographyHelper = cryptographyHelper;
		}

		public void Execute(IEnumerable<IXmlEntry> entries)
		{
			var userCredentials = entries.Where(e => e.CollectionMatches(CollectionId.UserCredentials))
				.FirstOrDefault(pp => Sda.Equals(pp.GetElementValue<SystemTypeEnum>(nameof(IUserCredentialsModel.SystemType))));
			// A missing credentials entry or an empty key skips the whole step.
			var sdaAuthorizationKey = userCredentials?.GetElementValue<string>(nameof(IUserCredentialsModel.SdaAuthorizationKey));

			if (!string.IsNullOrEmpty(sdaAuthorizationKey))
			{
				try
				{
					// GetPassword runs inside the try, so a missing project entry, which makes
					// First throw, is logged like a failed decryption.
					var decryptionKey = this.GetPassword(entries);
					var decrypted = this.cryptographyHelper(decryptionKey).DecryptString(sdaAuthorizationKey);
					var newCredentials = this.cryptographyHelper(null).EncryptString(decrypted);
					// The element is only overwritten after both decryption and encryption
					// succeed.
					userCredentials.SetElementValue(nameof(IUserCredentialsModel.SdaAuthorizationKey), newCredentials);
				}
				catch (Exception e)
				{
					Log.Warn("Reencrypting sda key failed, probably faulty converting an older unofficial 4.9 version project", e);
				}
			}
		}

		private string GetPassword(IEnumerable<IXmlEntry> entries)
		{
			var project = entries.First(e => e.CollectionMatches(CollectionId.Project));
			return project.GetElementValue<string>(nameof(IProjectModel.LogicalName));
		}
	}
}
