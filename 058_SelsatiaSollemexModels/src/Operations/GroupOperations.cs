/*
 * Fills a template from the given model collection with a group name and two flags, then passes it
 * back to that collection to create the group.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
using System.Xml;


namespace Selsatia.Sollemex.Models.Operations
{
    public class GroupOperations : IGroupOperations
    {
        public IDynamicModel Create(string groupName, bool visible, bool removAble, IDynamicModelCollection models)
        {
            dynamic templateGroup = models.GetTemplate();
            templateGroup.EntityName = groupName;
            // XmlConvert writes booleans as lowercase "true" or "false" text, so both flags are
            // stored as strings.
            templateGroup.Removable = XmlConvert.ToString(removAble);
            templateGroup.Visible = XmlConvert.ToString(visible);
            return models.Create(templateGroup);
        }
    }
}
