namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Template.Parser
{
    using System.Xml.Linq;

    using Models;

    /// <summary>
    /// Describes a project template configuration parser.
    /// </summary>
    public interface IConfigurationParser
    {
        /// <summary>
        /// Determines whether a specific template content is parsable.
        /// </summary>
        /// <param name="configuration">The element containing the template content.</param>
        /// <returns><c>true</c> if the specified template content is parsable; otherwise, <c>false</c></returns>
        bool CanParse(XElement configuration);

        /// <summary>
        /// Parses the specified template configuration.
        /// </summary>
        /// <param name="configuration">The configuration.</param>
        /// <returns>The parsed model which contains the template configuration.</returns>
        IConfiguration Parse(XElement configuration);
    }
}
