/*
 * Gives network credentials made from the user name in the settings model with an empty password,
 * read fresh on each call whatever the uri or auth type.
 */
using System;
using System.Net;
using Selsatia.Sollemex.Universal.Interfaces.Core;

namespace Selsatia.Sollemex.ConfigurationServiceClient
{
    public class Credentials : ICredentials
    {
        private readonly ISettingsModel settingsModel;

        public Credentials(ISettingsModel settingsModel)
        {
            this.settingsModel = settingsModel;
        }

        public NetworkCredential GetCredential(Uri uri, string authType)
        {
            return new NetworkCredential(settingsModel.UserName, string.Empty);
        }
    }
}
