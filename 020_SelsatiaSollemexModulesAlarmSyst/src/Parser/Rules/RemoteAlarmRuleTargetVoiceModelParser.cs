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
	/// Provides a 'RemoteAlarmRuleTargetVoiceModel' parser.
	/// </summary>
	public class RemoteAlarmRuleTargetVoiceModelParser : RemoteAlarmRuleTargetModelParser
	{
		#region Constructors and Destructors

		/// <summary>
		/// Initializes a new instance of the <see cref="RemoteAlarmRuleTargetVoiceModelParser"/> class.
		/// </summary>
		/// <param name="xmlInterpreterCreator">The XML interpreter creator.</param>
		/// <param name="templateFetcher">The template fetcher.</param>
		public RemoteAlarmRuleTargetVoiceModelParser(Func<XElement, IXmlInterpreter> xmlInterpreterCreator, ITemplateFetcher templateFetcher)
			: base(xmlInterpreterCreator, templateFetcher)
		{
		}

		#endregion Constructors and Destructors

		#region Properties

		/// <summary>
		/// Gets the template resource name.
		/// </summary>
		/// <value>The template resource.</value>
		protected override string TemplateResource => SpecializedXmlTemplates.AlarmSystemRuleTargetVoiceTemplate;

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
			// A GsmVoice TargetType maps to the voice model; GsmSms targets go to the SMS parser.
			var xmlInterpreter = this.CreateXmlInterpreter(content);
			return xmlInterpreter.GetCustomTypeValue<RemoteAlarmTargetType>("TargetType") == RemoteAlarmTargetType.GsmVoice;
		}

		/// <summary>
		/// Serializes the specified model.
		/// </summary>
		/// <param name="model">The model.</param>
		/// <returns>The serialized model.</returns>
		/// <exception cref="System.InvalidOperationException">The model can not be null.</exception>
		public override XNode Serialize(IServiceObject model)
		{
			// Any model that is not a RemoteAlarmRuleTargetVoiceModel, including null, throws
			// here.
			var ruleTargetModel = model as RemoteAlarmRuleTargetVoiceModel;
			if (ruleTargetModel == null)
			{
				throw new InvalidOperationException("The model can not be null.");
			}

			// The base class writes TargetType and ReportingType; the voice-specific nodes are
			// added to the same element after it.
			var syndicationContentElement = base.Serialize(model) as XElement;
			var xmlInterpreter = this.CreateXmlInterpreter(syndicationContentElement);
			xmlInterpreter.SetNode("PhoneNumber", ruleTargetModel.PhoneNumber);
			// The node names are spelled exactly as written, for example AlternativPhoneNumber,
			// and must match what InternalParse reads, or values will not make the round trip.
			xmlInterpreter.SetNode("AlternativPhoneNumber", ruleTargetModel.AlternativPhoneNumber);
			// The bool flags are written with SetGenericNode and read back with
			// GetCustomTypeValue<bool>, so both sides must agree on how a bool is written as text.
			xmlInterpreter.SetGenericNode("AlternativPhoneActive", ruleTargetModel.AlternativPhoneActive);
			xmlInterpreter.SetGenericNode("AcknowlegeRequired", ruleTargetModel.AcknowlegeRequired);

			return xmlInterpreter.XmlFile;
		}

		/// <summary>
		/// Creates the model with the specified syndication item.
		/// </summary>
		/// <param name="syndicationItem">The syndication item.</param>
		/// <returns>The created model.</returns>
		public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
		{
			// The Id is handed to the constructor, and Parse then fills in the fields read from
			// the item's content.
			var ruleTargetModel = new RemoteAlarmRuleTargetVoiceModel(syndicationItem.Id);
			this.Parse(ruleTargetModel, syndicationItem);

			return ruleTargetModel;
		}

		#endregion Public Methods and Operators

		#region Methods

		/// <summary>
		/// Internals the parse.
		/// </summary>
		/// <param name="xmlInterpreter">The XML interpreter.</param>
		/// <param name="model">The model.</param>
		/// <exception cref="System.InvalidOperationException">The rule target gsm voice model can not be null.</exception>
		protected override void InternalParse(IXmlInterpreter xmlInterpreter, IServiceObject model)
		{
			var ruleTargetModel = model as RemoteAlarmRuleTargetVoiceModel;
			// Any other model type throws, so ruleTargetModel cannot be null below.
			if (!(model is RemoteAlarmRuleTargetVoiceModel))
			{
				throw new InvalidOperationException("The rule target gsm voice model can not be null.");
			}

			// The shared target fields are filled first; the voice-specific fields follow.
			base.InternalParse(xmlInterpreter, model);

			ruleTargetModel.PhoneNumber = xmlInterpreter.GetNodeValue("PhoneNumber");
			ruleTargetModel.AlternativPhoneNumber = xmlInterpreter.GetNodeValue("AlternativPhoneNumber");
			// The flags are read as bool, so this read depends on the stored node text converting
			// to a bool.
			ruleTargetModel.AlternativPhoneActive = xmlInterpreter.GetCustomTypeValue<bool>("AlternativPhoneActive");
			ruleTargetModel.AcknowlegeRequired = xmlInterpreter.GetCustomTypeValue<bool>("AcknowlegeRequired");
		}

		/// <summary>
		/// Updates the properties.
		/// </summary>
		/// <param name="model">The model to update.</param>
		protected override void UpdateProperties(IServiceObject model)
		{
			// The base notifications cover TargetType and ReportingType; the four voice fields are
			// notified after them.
			base.UpdateProperties(model);

			var ruleTargetModel = model as RemoteAlarmRuleTargetVoiceModel;
			if (ruleTargetModel != null)
			{
				// One notification is raised for each field set in InternalParse, so any field
				// added there also needs a line here.
				ruleTargetModel.NotifyProperty(() => ruleTargetModel.PhoneNumber);
				ruleTargetModel.NotifyProperty(() => ruleTargetModel.AlternativPhoneNumber);
				ruleTargetModel.NotifyProperty(() => ruleTargetModel.AlternativPhoneActive);
				ruleTargetModel.NotifyProperty(() => ruleTargetModel.AcknowlegeRequired);
			}
		}

		#endregion Methods
	}
}
