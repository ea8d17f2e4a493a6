/*
 * Maps a change-password request to a ChangePassword XML command with user, old password and new
 * password elements, and back again. Both passwords go through ToPlainString before they are
 * written, so the document carries them as element text.
 */
using System;
using System.Xml.Linq;
using System.Xml.XPath;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Requests;
using Selsatia.Sollemex.Core.Interfaces.GdsApi.Requests;
using Selsatia.Sollemex.Universal.Extensions;

namespace Selsatia.Sollemex.Core.GdsApi.Requests.Serializers
{
    public class GdsRequestToChangePasswordSerializerV1 : GdsRequestSerializerBaseV1
    {
        private struct XmlTag
        {
            public const string UserName = "user";
            public const string OldPassword = "oldPassword";
            public const string NewPassword = "newPassword";
        }

        private static readonly Type SerializableType = typeof(GdsRequestToChangePassword);

        protected override Type CanSerializeType => SerializableType;
        protected override string Command => "ChangePassword";

        /// <summary>
        /// Any null field is left out of the document. When the request is of another type, all
        /// three fields are null and all three are left out.
        /// </summary>
        public override XDocument Serialize(IGdsRequest request)
        {
            var gdsRequest = request as IGdsRequestToChangePassword;

            var root = CreateCommand(Command);
            AddElement(root, XmlTag.UserName, gdsRequest?.UserName);
            AddElement(root, XmlTag.OldPassword, gdsRequest?.OldPassword?.ToPlainString());
            AddElement(root, XmlTag.NewPassword, gdsRequest?.NewPassword?.ToPlainString());

            return CreateDocument(root, request.RequestId);
        }

        /// <summary>
        /// A missing element becomes a null argument, and the password strings reach the
        /// constructor exactly as they are read from the XML.
        /// </summary>
        public override IGdsRequest Parse(XElement request)
        {
            return new GdsRequestToChangePassword(
                request.XPathSelectElement("./" + XmlTag.UserName)?.Value,
                request.XPathSelectElement("./" + XmlTag.OldPassword)?.Value,
                request.XPathSelectElement("./" + XmlTag.NewPassword)?.Value,
                GetRequestId(request)
            );
        }
    }
}
