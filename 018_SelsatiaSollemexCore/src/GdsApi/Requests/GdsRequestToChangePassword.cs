using System.Security;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Requests;
using Selsatia.Sollemex.Core.Interfaces.GdsApi.Requests;
using Selsatia.Sollemex.Universal.Extensions;

// ReSharper disable once CheckNamespace
namespace Selsatia.Sollemex.Core.GdsApi.Requests
{
    /// <summary>
    /// Represents a request to change a password of a user.
    /// </summary>
    public class GdsRequestToChangePassword : GdsRequestBase, IGdsRequestToChangePassword
    {
        /// <inheritdoc />
        public string UserName { get; }

        /// <inheritdoc />
        public SecureString OldPassword { get; }

        /// <inheritdoc />
        public SecureString NewPassword { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="GdsRequestToChangePassword"/> class.
        /// </summary>
        /// <param name="userName">Name of the user that the password need to be changed for</param>
        /// <param name="oldPassword">Old password of the user</param>
        /// <param name="newPassword">New password of the user</param>
        /// <param name="requestId">Uniquely identifies the request</param>
        public GdsRequestToChangePassword(string userName, SecureString oldPassword, SecureString newPassword, string requestId = null) : base(requestId)
        {
            // The secure strings are stored as given, not copied. Disposing them afterwards would
            // also clear this request's passwords.
            UserName = userName;
            OldPassword = oldPassword;
            NewPassword = newPassword;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GdsRequestToChangePassword"/> class.
        /// </summary>
        /// <param name="userName">Name of the user that the password need to be changed for</param>
        /// <param name="oldPassword">Old password of the user</param>
        /// <param name="newPassword">New password of the user</param>
        /// <param name="requestId">Uniquely identifies the request</param>
        internal GdsRequestToChangePassword(string userName, string oldPassword, string newPassword, string requestId = null) : base(requestId)
        {
            // The plain strings are converted here, but the originals stay in managed memory. Only
            // this request's own fields are held as secure strings.
            UserName = userName;
            OldPassword = oldPassword.ToSecureString();
            NewPassword = newPassword.ToSecureString();
        }
    }
}
