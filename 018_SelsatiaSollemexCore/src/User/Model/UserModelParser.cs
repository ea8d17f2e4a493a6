/*
 * Converts user entities between syndication items and XML for the User entity category. Create
 * builds a UserModel from the item's id and lets the base class's Parse fill it. InternalParse
 * maps named XML nodes onto model properties, and Serialize writes those properties back under the
 * same node names through the interpreter that BeginSerialize returns. Week-day access arrays pass
 * through ParserHelper in both directions.
 */
namespace Selsatia.Sollemex.Core.User.Model
{
    using System;
    using System.Xml;
    using System.Xml.Linq;
    using Contracts;
    using Contracts.User;
    using Contracts.User.Service;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Universal.Types;

    /// <summary>
    /// Parses a <see cref="SimpleSyndicationItem"/> to a user object - <see cref="UserModel"/>.
    /// </summary>
    /// <seealso cref="EntityParserBase" />
    public class UserModelParser : EntityParserBase
    {
        /// <summary>
        /// Both arguments go straight to the base class; this class declares no fields of its own.
        /// </summary>
        public UserModelParser(Func<XElement, IXmlInterpreter> xmlInterpreterCreator, ITemplateFetcher xgenFetcher)
            : base(xmlInterpreterCreator, xgenFetcher)
        {
        }

        /// <inheritdoc />
        public override EntityType Category => EntityType.User;

        /// <inheritdoc />
        public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
        {
            // The id comes from the syndication item itself, not from the XML values read in
            // InternalParse.
            var model = new UserModel(syndicationItem.Id);
            this.Parse(model, syndicationItem);

            return model;
        }

        /// <inheritdoc />
        public override XNode Serialize(IServiceObject model)
        {
            // The as-cast yields null both for a null argument and for a service object of any
            // other type, so both cases raise ArgumentNullException.
            if (model as UserModel == null)
            {
                throw new ArgumentNullException(nameof(model));
            }

            var xmlInterpreter = this.BeginSerialize(model);

            // IsDeletable is stored under the node name Removable. Booleans and the id pass
            // through XmlConvert, so a true flag is written as the lowercase text true.
            xmlInterpreter.SetNode("Removable", XmlConvert.ToString(((UserModel)model).IsDeletable));
            xmlInterpreter.SetNode("IsEditable", XmlConvert.ToString(((UserModel)model).IsEditable));

            // The node names here must match the ones read in InternalParse exactly, or a
            // serialized user will not read back with the same values.
            xmlInterpreter.SetNode("PinCode", ((UserModel) model).PinCode);
            xmlInterpreter.SetNode("ResetPinCode", XmlConvert.ToString(((UserModel) model).ResetPinCode));
            xmlInterpreter.SetNode("AlarmPinCode", ((UserModel) model).AlarmPinCode);
            xmlInterpreter.SetNode("UserId", XmlConvert.ToString(((UserModel) model).UserId));
            xmlInterpreter.SetCustomTypeNode("BuiltInType", ((UserModel) model).Type);
            xmlInterpreter.SetNode("SmartIndex", ((UserModel) model).SmartIndex);
            xmlInterpreter.SetGenericNode("TimeRestrictedAccessActive", ((UserModel) model).TimeRestrictedAccessActive);
            // A null week-day array reaches SetNode as null, because GetWeekDaysXml skips the
            // conversion for it.
            xmlInterpreter.SetNode("WeekDaysAccess", this.GetWeekDaysXml(((UserModel) model).WeekDaysAccess));
            // The nullable access times are handed to SetGenericNode as they are, without going
            // through XmlConvert.
            xmlInterpreter.SetGenericNode("AccessTimeFrom", ((UserModel) model).AccessTimeFrom);
            xmlInterpreter.SetGenericNode("AccessTimeTo", ((UserModel) model).AccessTimeTo);
            xmlInterpreter.SetGenericNode("SecondTimePeriodActive", ((UserModel) model).SecondTimePeriodActive);
            xmlInterpreter.SetGenericNode("AccessTimeFrom2", ((UserModel) model).AccessTimeFrom2);
            xmlInterpreter.SetGenericNode("AccessTimeTo2", ((UserModel) model).AccessTimeTo2);
            xmlInterpreter.SetNode("EmailAddress", ((UserModel) model).EmailAddress);
            xmlInterpreter.SetGenericNode("RemoteAccessEnabled", XmlConvert.ToString(((UserModel) model).RemoteAccessEnabled));
            xmlInterpreter.SetNode("LastSetSdaPortalEmail", ((UserModel) model).LastSetSdaPortalEmail);
            xmlInterpreter.SetNode("Password", ((UserModel) model).Password);
            xmlInterpreter.SetNode("PasswordComment", ((UserModel) model).PasswordComment);
            xmlInterpreter.SetNode("ResetPassword", XmlConvert.ToString(((UserModel) model).ResetPassword));

            return xmlInterpreter.XmlFile;
        }

        /// <inheritdoc />
        protected override void InternalParse(IXmlInterpreter xmlInterpreter, IServiceObject model)
        {
            var user = model as UserModel;
            // The type test is false for null as well as for other model types, so user is
            // non-null after this check.
            if (model is UserModel == false)
            {
                throw new InvalidOperationException(
                    "The user set model is null." + " Can't run the internal parse");
            }

            // String members are read with GetNodeValue, and typed members with GetCustomTypeValue
            // using the type argument each property needs.
            user.Type = xmlInterpreter.GetCustomTypeValue<BuiltInUserTypes>("BuiltInType");

            user.PinCode = xmlInterpreter.GetNodeValue("PinCode");
            user.ResetPinCode = xmlInterpreter.GetCustomTypeValue<bool>("ResetPinCode");
            user.AlarmPinCode = xmlInterpreter.GetNodeValue("AlarmPinCode");
            user.UserId = xmlInterpreter.GetCustomTypeValue<int>("UserId");
            user.IsDeletable = xmlInterpreter.GetCustomTypeValue<bool>("Removable");
            user.IsEditable = xmlInterpreter.GetCustomTypeValue<bool>("IsEditable");
            user.SmartIndex = xmlInterpreter.GetNodeValue("SmartIndex");
            user.TimeRestrictedAccessActive = xmlInterpreter.GetCustomTypeValue<bool>("TimeRestrictedAccessActive");
            user.WeekDaysAccess = this.GetWeekDays(xmlInterpreter, "WeekDaysAccess");
            // The time bounds are requested as non-nullable TimeSpan and then stored in the
            // TimeSpan? properties.
            user.AccessTimeFrom = xmlInterpreter.GetCustomTypeValue<TimeSpan>("AccessTimeFrom");
            user.AccessTimeTo = xmlInterpreter.GetCustomTypeValue<TimeSpan>("AccessTimeTo");
            user.SecondTimePeriodActive = xmlInterpreter.GetCustomTypeValue<bool>("SecondTimePeriodActive");
            user.AccessTimeFrom2 = xmlInterpreter.GetCustomTypeValue<TimeSpan>("AccessTimeFrom2");
            user.AccessTimeTo2 = xmlInterpreter.GetCustomTypeValue<TimeSpan>("AccessTimeTo2");
            user.EmailAddress = xmlInterpreter.GetNodeValue("EmailAddress");
            user.RemoteAccessEnabled = xmlInterpreter.GetCustomTypeValue<bool>("RemoteAccessEnabled");
            user.LastSetSdaPortalEmail = xmlInterpreter.GetNodeValue("LastSetSdaPortalEmail");
            user.Password = xmlInterpreter.GetNodeValue("Password");
            user.PasswordComment = xmlInterpreter.GetNodeValue("PasswordComment");
            user.ResetPassword = xmlInterpreter.GetCustomTypeValue<bool>("ResetPassword");
        }

        private bool[] GetWeekDays(IXmlInterpreter xmlInterpreter, string nodeName)
        {
            // Passes the node itself, not its text value, to ParserHelper.WeekdaysFromXml, which
            // builds the bool array from it.
            return ParserHelper.WeekdaysFromXml(xmlInterpreter.GetNode(nodeName));
        }

        private string GetWeekDaysXml(bool[] weekDays)
        {
            // This guards ParserHelper.WeekdaysToXml against a null array, which can occur because
            // the UserModel constructor never assigns WeekDaysAccess.
            if (weekDays == null)
            {
                return null;
            }

            return ParserHelper.WeekdaysToXml(weekDays);
        }
    }
}
