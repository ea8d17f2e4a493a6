/*
 * Maps logic page entities between XML and LogicPageModel objects. Create keys a new model by the
 * syndication item's id and fills it through the base Parse. InternalParse copies the name,
 * device, active flag, index and tags from the XML, and Serialize writes them back via
 * BeginSerialize. Tags travel as one comma-separated string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Types;

using JetBrains.Annotations;

namespace Sollemex.LogicModule.Editor.Models
{
    internal class LogicPageParser : EntityParserBase
    {
        public LogicPageParser([NotNull] Func<XElement, IXmlInterpreter> interpreterCreator, [NotNull] ITemplateFetcher templateFetcher) : base(interpreterCreator, templateFetcher)
        {
        }

        public override EntityType Category => EntityType.LogicPage;

        public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
        {
            LogicPageModel page = new LogicPageModel(syndicationItem.Id);
            Parse(page, syndicationItem);
            return page;
        }

        /// <summary>
        /// This method is used to transform the logic page model into a Xml file structure (atom protocol).
        /// </summary>
        public override XNode Serialize(IServiceObject model)
        {
            LogicPageModel logicPage = model as LogicPageModel;
            // A model of another type also casts to null, so it too is reported as
            // ArgumentNullException.
            if (logicPage == null)
            {
                throw new ArgumentNullException(nameof(model));
            }

            IXmlInterpreter xmlInterpreter = BeginSerialize(model);
            xmlInterpreter.SetNode("LogicPageName", logicPage.Name);
            xmlInterpreter.SetNode("SmartIndex", logicPage.SmartIndex);
            // The page name is written twice: under LogicPageName, which InternalParse reads back,
            // and under EntityName beside EntityId.
            xmlInterpreter.SetNode("EntityName", logicPage.Name);
            xmlInterpreter.SetNode("EntityId", logicPage.Id.Id);
            xmlInterpreter.SetNode("DeviceId", logicPage.DeviceId);
            // The bool is written as "True" or "False" and read back from IsActive as a bool.
            xmlInterpreter.SetNode("IsActive", logicPage.IsActive.ToString(System.Globalization.CultureInfo.InvariantCulture));
            // A null tag list becomes an empty string; [a, b] becomes "a,b".
            xmlInterpreter.SetNode("Tags", logicPage.Tags != null ? string.Join(",", logicPage.Tags) : string.Empty);
            return xmlInterpreter.XmlFile;
        }

        protected override void InternalParse(IXmlInterpreter xmlInterpreter, IServiceObject model)
        {
            LogicPageModel logicPage = model as LogicPageModel;
            if (logicPage == null)
            {
                throw new InvalidOperationException("The logic page model is null. Can't run the internal parse");
            }
            logicPage.Name = xmlInterpreter.GetNodeValue("LogicPageName");
            logicPage.DeviceId = xmlInterpreter.GetNodeValue("DeviceId");
            logicPage.IsActive = xmlInterpreter.GetCustomTypeValue<bool>("IsActive");
            logicPage.SmartIndex = xmlInterpreter.GetNodeValue("SmartIndex");
            var tags = new List<string>();
            // Splitting on commas and dropping empty pieces turns "a,,b" into [a, b] and an empty
            // string into no tags, so a null list comes back empty.
            xmlInterpreter.GetNodeValue("Tags").Split(',').Where(x => !string.IsNullOrEmpty(x)).ForEach(tags.Add);
            logicPage.ReplaceTags(tags);
        }

        protected override void UpdateProperties(IServiceObject model)
        {
            LogicPageModel pageModel = model as LogicPageModel;

            // Notifies the scalar properties InternalParse sets; tags are not included.
            pageModel.NotifyProperty(() => pageModel.Name);
            pageModel.NotifyProperty(() => pageModel.IsActive);
            pageModel.NotifyProperty(() => pageModel.SmartIndex);
            pageModel.NotifyProperty(() => pageModel.DeviceId);
        }
    }
}
