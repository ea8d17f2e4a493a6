#region Using Directives

using System;
using System.Linq;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Types;
using Selsatia.Sollemex.Modules.AlarmSystem.Model.Rules;
using Selsatia.Sollemex.Modules.AlarmSystem.Provider;
using Selsatia.Sollemex.NotTranslatedResources;

#endregion Using Directives

namespace Selsatia.Sollemex.Modules.AlarmSystem.Parser.Rules
{
	/// <summary>
	/// Provides a 'RemoteAlarmRuleCustomModel' parser.
	/// </summary>
	/// <seealso cref="RemoteAlarmRuleModelParserBase" />
	public class RemoteAlarmCustomRuleModelParser : RemoteAlarmRuleModelParserBase
	{
		#region Constructors and Destructors

		/// <summary>
		/// Initializes a new instance of the <see cref="RemoteAlarmCustomRuleModelParser"/> class.
		/// </summary>
		/// <param name="xmlInterpreterCreator">The XML interpreter creator.</param>
		/// <param name="templateFetcher">The template fetcher.</param>
		public RemoteAlarmCustomRuleModelParser(Func<XElement, IXmlInterpreter> xmlInterpreterCreator, ITemplateFetcher templateFetcher)
			: base(xmlInterpreterCreator, templateFetcher)
		{
		}

		#endregion Constructors and Destructors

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
			// Only rules whose RuleType is User are claimed here; other rule types are left to the
			// other parsers that derive from RemoteAlarmRuleModelParserBase.
			var xmlInterpreter = this.CreateXmlInterpreter(content);
			return xmlInterpreter.GetCustomTypeValue<RemoteAlarmRuleTypeEnum>("RuleType") == RemoteAlarmRuleTypeEnum.Custom;
		}

		/// <summary>
		/// Creates the model out of the syndication item.
		/// </summary>
		/// <param name="syndicationItem">The syndication item.</param>
		/// <returns>The created service object.</returns>
		public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
		{
			// The model takes the syndication item's Id at construction, so the model and its item
			// keep the same identity through a later serialize.
			var alarmRuleModel = new RemoteAlarmCustomRuleModel(syndicationItem.Id);
			// Parse fills the fields from the item's XML content after construction, so a newly
			// built model is only complete once this call returns.
			this.Parse(alarmRuleModel, syndicationItem);

			return alarmRuleModel;
		}

		/// <summary>
		/// Gets the XML template.
		/// </summary>
		/// <returns>
		/// An XML element, containing the default XML structure.
		/// </returns>
		public override XElement GetXmlTemplate()
		{
			// A new XElement is parsed on every call, so a caller may change the returned template
			// without touching the stored resource text.
			return XElement.Parse(SpecializedXmlTemplates.AlarmSystemRuleTemplate);
		}

		#endregion Public Methods and Operators

		#region Methods

		/// <summary>
		/// Updates the specific events property in the specific model.
		/// </summary>
		/// <param name="model">The model.</param>
		protected override void UpdateSpecificEvents(IServiceObject model)
		{
			// Models that do not implement IAlarmEventGroupHostModel are left unchanged, with no
			// error.
			var ruleModel = model as IAlarmEventGroupHostModel;

			if (ruleModel != null)
			{
				// Each enum value is matched by its name against the strings in SelectedEvents, so
				// a string that names no AlarmEventGroup member is dropped without notice.
				var enumValues = Enum.GetValues(typeof(AlarmEventGroup)).Cast<AlarmEventGroup>();
				// The list keeps the enum's declaration order, not the order of SelectedEvents,
				// and a name listed twice still yields one entry.
				var selectedEvents = enumValues.Where(groupEvent => ruleModel.SelectedEvents.Contains(groupEvent.ToString())).ToList();

				// The arm-away, arm-stay and disarm lists are all rebuilt from the same selection,
				// so all three stay consistent with SelectedEvents.
				ruleModel.ArmAwayEvents.Update(AlarmEventGroupFactory.GetUserRuleEventsArmAway(selectedEvents.ToArray()).ToList());
				ruleModel.ArmToStayEvents.Update(AlarmEventGroupFactory.GetUserRuleEventsArmStay(selectedEvents.ToArray()).ToList());
				ruleModel.DisarmEvents.Update(AlarmEventGroupFactory.GetUserRuleEventsDisarm(selectedEvents.ToArray()).ToList());
			}
		}

		#endregion Methods
	}
}
