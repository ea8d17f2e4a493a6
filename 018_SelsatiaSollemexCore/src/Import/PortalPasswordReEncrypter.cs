namespace Selsatia.Sollemex.Core.Import
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using Interfaces.Import;

	using Contracts;
	using Contracts.Utilities;

	using Universal.Interfaces.Helper;

	internal class PortalPasswordReEncrypter : IPortalPasswordReEncrypter
	{
		private readonly Func<string, ICryptographyHelper> cryptographyHelper;

		public PortalPasswordReEncrypter(Func<string, ICryptographyHelper> cryptographyHelper)
		{
			this.cryptographyHelper = cryptographyHelper;
		}

		public void Execute(IEnumerable<IXmlEntry> entries)
		{
			// Throws if no project entry exists; SdaCredentialsReEncrypter shares this
			// precondition.
			var project = entries.First(e => e.CollectionMatches(CollectionId.Project));
			var portalPassword = project.GetElementValue<string>("PortalPassword");

			if (!string.IsNullOrEmpty(portalPassword))
			{
				// The stored password is decrypted with the old key, the project's LogicalName, as in
				// SdaCredentialsReEncrypter. A null key selects the helper's default key, so the
				// password is stored under the current encryption. An empty password is left as it is.
				var decrypted = this.cryptographyHelper(project.GetElementValue<string>("LogicalName")).DecryptString(portalPassword);
				var newCredentials = this.cryptographyHelper(null).EncryptString(decrypted);
				project.SetElementValue("PortalPassword", newCredentials);
			}
		}
	}
}
