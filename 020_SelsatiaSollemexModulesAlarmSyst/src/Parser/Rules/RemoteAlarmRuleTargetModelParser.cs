#region Using Directives

using System;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Types;
using Selsatia.Sollemex.Modules.AlarmSystem.Model.Rules;
using Selsatia.Sollemex.Universal.Types;

#endregion Using Directives

namespace Selsatia.Sollemex.Modules.AlarmSystem.Parser.Rules
{
	/// <summary>
	/// Provides a serialization algorithm for <see cref="RemoteAlarmRuleTargetModel"/>.
	/// </summary>
	public abstract class RemoteAlarmRuleTargetModelParser : EntityParserBase
	{
		#region Constructors and Destructors

		/// <summary>
		/// Initializes a new instance of the <see cref="RemoteAlarmRuleTargetModelParser" /> class.
		/// </summary>
		/// <param name="xmlInterpreterCreator">The XML interpreter creator.</param>
		/// <param name="templateFetcher">The template fetcher.</param>
		protected RemoteAlarmRuleTargetModelParser(Func<XElement, IXmlInterpreter> xmlInterpreterCreator, ITemplateFetcher templateFetcher)
			: base(xmlInterpreterCreator, templateFetcher)
		{
		}

		#endregion Constructors and Destructors

		#region Public Properties

		/// <summary>
		/// Gets the category, the <c>EntityParserBase</c> is responsible for.
		/// </summary>
		/// <value>The category.</value>
		public override EntityType Category => EntityType.AlarmSystemRuleTarget;

		#endregion Public Properties

		#region Properties

		/// <summary>
		/// Gets the template resource name.
		/// </summary>
		/// <value>The template resource.</value>
		protected abstract string TemplateResource { get; }

		#endregion Properties

		#region Public Methods and Operators

		/// <summary>
		/// Creates the model with the specified syndication item.
		/// </summary>
		/// <param name="syndicationItem">The syndication item.</param>
		/// <returns>The created model.</returns>
		public abstract override IServiceObject Create(SimpleSyndicationItem syndicationItem);

		/// <summary>
		/// Gets the XML template.
		/// </summary>
		/// <returns>An XML element, containing the default XML structure.</returns>
		public sealed override XElement GetXmlTemplate()
		{
			// Each derived class supplies its own template text, and this method is sealed, so
			// every target parser builds its template the same way, as a freshly parsed element
			// each time.
			return XElement.Parse(this.TemplateResource);
		}

		/// <summary>
		/// Serializes the specified model.
		/// </summary>
		/// <param name="model">The model.</param>
		/// <returns>The serialized model.</returns>
		/// <exception cref="System.InvalidOperationException">The model can not be null.</exception>
		public override XNode Serialize(IServiceObject model)
		{
			// A null model and a model of the wrong type both end in this exception.
			var ruleTargetModel = model as RemoteAlarmRuleTargetModel;
			if (ruleTargetModel == null)
			{
				throw new InvalidOperationException("The model can not be null.");
			}

			// BeginSerialize provides the interpreter on which the shared nodes are written;
			// derived parsers then add their own nodes to the element this returns.
			var xmlInterpreter = this.BeginSerialize(model);
			// TargetType is written back, so reading the element again selects the same derived
			// parser through its CanExecute check.
			xmlInterpreter.SetCustomTypeNode("TargetType", ruleTargetModel.TargetType);
			xmlInterpreter.SetCustomTypeNode("ReportingType", ruleTargetModel.ReportingType);

			return xmlInterpreter.XmlFile;
		}

		#endregion Public Methods and Operators

		#region Methods

		/// <summary>
		/// Internal method to parse the content of the XML.
		/// </summary>
		/// <param name="xmlInterpreter">The content.</param>
		/// <param name="model">The model which receives the content.</param>
		/// <exception cref="System.InvalidOperationException">The rule target model can not be null.</exception>
		protected override void InternalParse(IXmlInterpreter xmlInterpreter, IServiceObject model)
		{
			var ruleTargetModel = model as RemoteAlarmRuleTargetModel;
			// Any model that is not a rule target throws here, so the cast result is never null
			// below.
			if (!(model is RemoteAlarmRuleTargetModel))
			{
				throw new InvalidOperationException("The rule target model can not be null.");
			}

			// Derived parsers call this method before reading their own fields, so these two
			// values are already set when they run.
			ruleTargetModel.TargetType = xmlInterpreter.GetCustomTypeValue<RemoteAlarmTargetType>("TargetType");
			ruleTargetModel.ReportingType = xmlInterpreter.GetCustomTypeValue<ReportingGroupType>("ReportingType");
		}

		/// <summary>
		/// Updates the properties.
		/// </summary>
		/// <param name="model">The model to update.</param>
		protected override void UpdateProperties(IServiceObject model)
		{
			// The base notifications are raised first, and this class then adds the two shared
			// fields.
			base.UpdateProperties(model);

			var ruleTargetModel = model as RemoteAlarmRuleTargetModel;
			if (ruleTargetModel != null)
			{
				ruleTargetModel.NotifyProperty(() => ruleTargetModel.TargetType);
				ruleTargetModel.NotifyProperty(() => ruleTargetModel.ReportingType);
			}
		}

		#endregion Methods
	}
}
