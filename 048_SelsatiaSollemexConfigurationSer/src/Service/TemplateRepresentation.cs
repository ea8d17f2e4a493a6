/*
 * Lists template representations: None, Atom10 and Xml.
 */
namespace Selsatia.Sollemex.ConfigurationServiceClient.Service
{
    public enum TemplateRepresentation
    {
        None,
        Atom10,
        Xml
    }
}
