/*
 * Converts between syndication items or XML and user group models for the user group entity
 * category. Create builds a model from the item's id and hands it to the base Parse.
 * InternalParse, an override the base class can invoke, reads the Role custom-type node into the
 * model. Serialize starts from the base serialization and adds the Role node. UpdateProperties
 * keeps the base update and then notifies about the entity name.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.User.Model;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Types;
using System;
using System.Linq.Expressions;
using System.Xml.Linq;

namespace Selsatia.Sollemex.Core.User.Model
{
    public class UserGroupModelParser : EntityParserBase
    {
        public UserGroupModelParser(Func<XElement, IXmlInterpreter> xmlInterpreterCreator, ITemplateFetcher templateFetcher) : base(xmlInterpreterCreator, templateFetcher) { }

        public override EntityType Category => EntityType.UserGroup;

        public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
        {
            // The model takes its identity from the syndication item's id before any XML content
            // is read into it.
            var model = new UserGroupModel(syndicationItem.Id);
            Parse(model, syndicationItem);
            return model;
        }

        public override XNode Serialize(IServiceObject model)
        {
            // Any model that is not a UserGroupModel, null included, is rejected before
            // serialization starts.
            if (!(model is UserGroupModel groupModel))
            {
                throw new ArgumentNullException(nameof(model));
            }
            var xml = BeginSerialize(model);
            // Role is written under the node name "Role", the same name InternalParse reads, so
            // the value round-trips between Serialize and parsing.
            xml.SetCustomTypeNode(nameof(UserGroupModel.Role), groupModel.Role);
            return xml.XmlFile;
        }

        protected override void InternalParse(IXmlInterpreter xmlInterpreter, IServiceObject model)
        {
            if (!(model is UserGroupModel groupModel))
            {
                throw new InvalidOperationException("The group model is null. Can't run the internal parse");
            }

            groupModel.Role = xmlInterpreter.GetCustomTypeValue<UserRole>(nameof(UserGroupModel.Role));
        }

        protected override void UpdateProperties(IServiceObject model)
        {
            base.UpdateProperties(model);
            var groupModel = model as UserGroupModel;
            groupModel.NotifyProperty(() => groupModel.EntityName);
        }
    }
}
