namespace Selsatia.Sollemex.Models.Operations
{
    using System.Linq;
    using System.Xml;

    using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
    using Selsatia.Sollemex.Universal.Interfaces;

    /// <summary>
    /// User operations
    /// </summary>
    public class UserOperations
    {
        /// <summary>
        /// Create and return the dynamic model with settings from the user create view
        /// </summary>
        /// <param name="userName">User to create</param>
        /// <param name="removable">determines if user is removable</param>
        /// <param name="visible">determines if user is visible</param>
        /// <param name="modelCollection">Current collection link</param>
        /// <returns>IDynamicModel</returns>
        public IDynamicModel Create(string userName, bool removable, bool visible, IDynamicModelCollection modelCollection)
        {
            // The model is dynamic, so the member names below are bound at runtime against the
            // collection's template.
            dynamic model = modelCollection.GetTemplate();
            model.EntityName = userName;
            // XmlConvert writes lowercase "true"/"false", the XML Schema boolean form, unlike
            // bool.ToString, which gives "True"/"False".
            model.Removable = XmlConvert.ToString(removable); 
            model.Visible = XmlConvert.ToString(visible);
            // The filled template is passed back to the same collection that produced it.
            return modelCollection.Create(model);
        }
    }
}
