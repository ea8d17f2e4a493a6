/*
 * Rewrites the LogicalName of every XML entry in the "projects" collection unless its current
 * value already passes GuidHelper.IsProjectId. The replacement is generated from the new project
 * id passed to Execute. The injected factory builds an interpreter over each project's content to
 * read the current value, while the write goes directly to the root element. No other entries are
 * touched, and the result is always Completed with an empty message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Interfaces.Import;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Infrastructure;

namespace Selsatia.Sollemex.Core.Import
{
    /// <summary>
    /// Handles the major change from 4 to 5 in a very simple way. Just updates the logical name.
    /// Very simple because we can not do more without spoling future updates.
    /// </summary>
    public class MajorChangeHandler4To5 : IMajorChangeHandler
    {
        private readonly Func<XElement, IXmlInterpreter> xmlInterpreterCreator;

        public MajorChangeHandler4To5(Func<XElement, IXmlInterpreter> xmlInterpreterCreator)
        {
            this.xmlInterpreterCreator = xmlInterpreterCreator;
        }

        public IMajorChangeResult Execute(IList<IEntry> listOfEntries, string newProjectId)
        {
            listOfEntries.OfType<IXmlEntry>().ToList()
                .Where(entry => entry.Collection.Equals("projects"))
                .ForEach(entry => PatchLogicalName(entry, newProjectId));
            return new MajorChangeResult()
            {
                Status = MajorChangeResultStatus.Completed,
                Message = string.Empty
            };
        }

        private void PatchLogicalName(IXmlEntry projectEntry, string newProjectId)
        {
            // A fresh interpreter is created for each project entry, so nothing read from one
            // project carries over to the next.
            var xmlInterpreter = xmlInterpreterCreator(projectEntry.Content);
            var logicalName = xmlInterpreter.GetNodeValue("LogicalName");

            // XElement.SetElementValue replaces the value of an existing LogicalName child or adds
            // a new one when it is absent.
            if (!GuidHelper.IsProjectId(logicalName))
                projectEntry.Content.SetElementValue(XmlNamespace.Configuration + "LogicalName", ProjectHelper.GenerateLogicalName(newProjectId));
        }
    }
}
