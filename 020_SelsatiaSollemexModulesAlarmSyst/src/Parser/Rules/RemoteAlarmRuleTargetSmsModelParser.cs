#region Using Directives

using System;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Types;
using Selsatia.Sollemex.Modules.AlarmSystem.Model.Rules;
using Selsatia.Sollemex.NotTranslatedResources;

#endregion Using Directives

namespace Selsatia.Sollemex.Modules.AlarmSystem.Parser.Rules
{
	/// <summary>
	/// Provides a 'RemoteAlarmRuleTargetSmsModel' parser.
	/// </summary>
	public class RemoteAlarmRuleTargetSmsModelParser : RemoteAlarmRuleTargetModelParser
	{
		#region Constructors and Destructors

		/// <summary>
		/// Initializes a new instance of the <see cref="RemoteAlarmRuleTargetSmsModelParser"/> class.
		/// </summary>
		/// <param name="xmlInterpreterCreator">The XML interpreter creator.</param>
		/// <param name="templateFetcher">The template fetcher.</param>
		public RemoteAlarmRuleTargetSmsModelParser(Func<XElement, IXmlInterpreter> xmlInterpreterCreator, ITemplateFetcher templateFetcher)
			: base(xmlInterpreterCreator, templateFetcher)
		{
		}

		#endregion Constructors and Destructors

		#region Properties

		/// <summary>
		/// Gets the template resource name.
		/// </summary>
		/// <value>The template resource.</value>
		protected override string TemplateResource => SpecializedXmlTemplates.AlarmSystemRuleTargetSmsTemplate;

		#endregion Properties

		#region Public Methods and Operators

		/// <summary>
		/// Checks if the provided content can be parsed.
		/// </summary>
		/// <param name="content">The content.</param>
		/// <returns>
		/// 	<c>true</c> if this instance can parse the content, <c>false</c> if not.
		/// </returns>
		public override bool CanExecute(XElement content)
		{
			// This parser handles only targets whose TargetType is Sms; Gsm targets go to the
			// voice parser.
			var xmlInterpreter = this.CreateXmlInterpreter(content);
			return xmlInterpreter.GetCustomTypeValue<RemoteAlarmTargetType>("TargetType") == RemoteAlarmTargetType.GsmSms;
		}

		/// <summary>
		/// Serializes the specified model.
		/// </summary>
		/// <param name="model">The model.</param>
		/// <returns>
		/// The serialized model.
		/// </returns>
		/// <exception cref="System.InvalidOperationException">The model can not be null.</exception>
		public override XNode Serialize(IServiceObject model)
		{
			// Any other model type, not only null, causes the exception below, whatever its
			// message says.
			var ruleTargetModel = model as RemoteAlarmRuleTargetSmsModel;
			if (ruleTargetModel == null)
			{
				throw new InvalidOperationException("The model can not be null.");
			}

			// The base class writes TargetType and ReportingType first; the SMS-specific node is
			// then added to that same element.
			var syndicationContentElement = base.Serialize(model) as XElement;
			var xmlInterpreter = this.CreateXmlInterpreter(syndicationContentElement);
			// Only PhoneNumber is written here, so an SMS target has no alternative-number or
			// acknowledge nodes.
			xmlInterpreter.SetNode("PhoneNumber", ruleTargetModel.PhoneNumber);

			return xmlInterpreter.XmlFile;
		}

		/// <summary>
		/// Creates the model with the specified syndication item.
		/// </summary>
		/// <param name="syndicationItem">The syndication item.</param>
		/// <returns>
		/// The created model.
		/// </returns>
		public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
		{
			// The Id is handed to the model's constructor, and Parse then fills in the rest from
			// the item's content.
			var ruleTargetModel = new RemoteAlarmRuleTargetSmsModel(syndicationItem.Id);
			this.Parse(ruleTargetModel, syndicationItem);

			return ruleTargetModel;
		}

		#endregion Public Methods and Operators

		#region Methods

		/// <summary>
		/// Internal method to parse the content of the XML.
		/// </summary>
		/// <param name="xmlInterpreter">The content.</param>
		/// <param name="model">The model which receives the content.</param>
		/// <exception cref="System.InvalidOperationException">The rule target gsm sms model can not be null.</exception>
		protected override void InternalParse(IXmlInterpreter xmlInterpreter, IServiceObject model)
		{
			// The model is cast before the type check, but it is only used after the check has
			// thrown for any other type.
			var ruleTargetModel = model as RemoteAlarmRuleTargetSmsModel;
			if (!(model is RemoteAlarmRuleTargetSmsModel))
			{
				throw new InvalidOperationException("The rule target gsm sms model can not be null.");
			}

			// The shared TargetType and ReportingType fields are read before the SMS-specific
			// PhoneNumber.
			base.InternalParse(xmlInterpreter, model);

			ruleTargetModel.PhoneNumber = xmlInterpreter.GetNodeValue("PhoneNumber");
		}

		/// <summary>
		/// Updates the properties.
		/// </summary>
		/// <param name="model">The model to update.</param>
		protected override void UpdateProperties(IServiceObject model)
		{
			// The base class raises notifications for TargetType and ReportingType; this override
			// adds PhoneNumber.
			base.UpdateProperties(model);

			var ruleTargetModel = model as RemoteAlarmRuleTargetSmsModel;
			if (ruleTargetModel != null)
			{
				// PhoneNumber is assigned in InternalParse, so bound views are told here that the
				// value changed.
				ruleTargetModel.NotifyProperty(() => ruleTargetModel.PhoneNumber);
			}
		}

		#endregion Methods
	}
}
