/*
 * Fluent builder for a ChangePassword request element holding the user, the old password and the
 * new password, laid out as in the sample above the class. The fields start as empty strings. Each
 * With method overwrites some of them and returns the same builder, so calls chain and the last
 * write wins. Build reads whatever is set at that moment.
 */
using System.Net;
using System.Security;
using System.Xml.Linq;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;

namespace Selsatia.Sollemex.Core.GdsApi
{
    /*
    <?xml version="1.0" encoding="utf-8" ?>
    <request>
        <command>ChangePassword</command>
        <user>??</user>
        <oldPassword>??</oldPassword>
        <newPassword>??</newPassword>
    </request>
    */
    public class ChangePasswordXmlMessageBuilder
    {
        private string user = string.Empty;
        private string oldPassword = string.Empty;
        private string newPassword = string.Empty;

        public XElement Build()
        {
            // Values are added as element text, so XElement escapes any markup characters in user
            // names or passwords when the element is written out.
            var root = new XElement(
                "request",
                new XElement("command", "ChangePassword"),
                new XElement("user", user),
                new XElement("oldPassword", oldPassword),
                new XElement("newPassword", newPassword));

            return root;
        }

        public ChangePasswordXmlMessageBuilder WithUser(string value)
        {
            user = value ?? string.Empty;
            return this;
        }

        public ChangePasswordXmlMessageBuilder WithOldPassword(SecureString value)
        {
            // The ?? turns a null result from ToPlainString into an empty element.
            oldPassword = value.ToPlainString() ?? string.Empty;
            return this;
        }

        public ChangePasswordXmlMessageBuilder WithNewPassword(SecureString value)
        {
            newPassword = value.ToPlainString() ?? string.Empty;
            return this;
        }

        public ChangePasswordXmlMessageBuilder WithCredentials(ICredentials value, SecureString password)
        {
            var decrypter = new CryptographyHelper();

            // The credentials are queried with an empty relative URI and an empty authentication
            // type instead of a real endpoint.
            var credentials = value.GetCredential(
                new System.Uri(string.Empty, System.UriKind.Relative), string.Empty);
            user = credentials.UserName;
            oldPassword = credentials.Password;
            // Unlike the old password, the new one arrives encrypted inside the SecureString and
            // is decrypted before it goes into the message.
            newPassword = decrypter.DecryptString(password.ToPlainString());

            return this;
        }
    }
}
