/*
 * Decides, per validator class and project type, whether a validator may report, using a
 * validators XML resource that is read once when the class is first used. The nested parser turns
 * each validator element into a name and a set of project types and stores them in a dictionary
 * keyed by class name. CanValidate looks the validator up there and allows any validator that
 * isn't listed.
 */
namespace Selsatia.Sollemex.Core.Contracts.Validation
{
    using Selsatia.Sollemex.Core.Contracts.Projects;
    using Selsatia.Sollemex.Universal.Logging;
    using log4net;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Xml.Linq;

    /// <summary>
    /// Class provide help functions to check if a validator should be executed for a specific project.
    /// </summary>
    public static class ProjectValidatorContextProvider
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(ProjectValidatorContextProvider));
        /// <summary>
        /// Built from the embedded resource during type initialization, after Log because static
        /// fields initialize in textual order; an exception while parsing surfaces as
        /// TypeInitializationException on first use of this class.
        /// </summary>
        private static readonly IDictionary<string, IEnumerable<ProjectType>> ProjectValidatorContextConfigurations = ProjectValidatorContextConfigurationParser.Parse();

        /// <summary>
        /// Determines whether the specified validator should provide a result for the specified project type.
        /// </summary>
        /// <param name="validator">The validator.</param>
        /// <param name="projectType">The project type.</param>
        /// <returns><c>true</c> if the specified validator should provide a result for the specified project type otherwise <c>false</c>.</returns>
        public static bool CanValidate(Type validator, ProjectType projectType = ProjectType.SelsatiaX1)
        {
            // Type.Name has no namespace, so two validator classes with the same short name share
            // one configuration entry.
            string validatorName = validator.Name;

            // A listed validator runs only for the project types in its entry; an unlisted one,
            // including one whose entry was skipped while parsing, is allowed for every type.
            if (validatorName != null && ProjectValidatorContextConfigurations.ContainsKey(validatorName))
            {
                return ProjectValidatorContextConfigurations[validatorName].Contains(projectType);
            }

            Log.Debug("Validator 'validator' is not speicified in 'ProjectValidatorContextConfiguration'.");
            return true;
        }

        private static class ProjectValidatorContextConfigurationParser
        {
            public static IDictionary<string, IEnumerable<ProjectType>> Parse()
            {
                XDocument validatorConfiguration = XDocument.Parse(NotTranslatedResources.Resources.ProjectValidatorContextConfiguration);

                if (validatorConfiguration != null)
                {
                    XElement validators = validatorConfiguration.Element(XmlNodes.Validators);
                    if (validators != null)
                    {
                        return ParseValidators(validators);
                    }
                }

                return new Dictionary<string, IEnumerable<ProjectType>>();
            }

            private static IDictionary<string, IEnumerable<ProjectType>> ParseValidators(XElement validators)
            {
                IDictionary<string, IEnumerable<ProjectType>> projectValidatorConfigurations = new Dictionary<string, IEnumerable<ProjectType>>();

                foreach (XElement validator in validators.Elements(XmlNodes.Validator))
                {
                    // Entries with no name or no usable project types are skipped, and for a
                    // repeated name only the first entry is kept.
                    if (ParseValidator(validator, out string name, out IEnumerable<ProjectType> projectTypes))
                    {
                        if (!projectValidatorConfigurations.ContainsKey(name))
                        {
                            projectValidatorConfigurations.Add(name, projectTypes);
                        }
                    }
                }

                return projectValidatorConfigurations;
            }

            private static bool ParseValidator(XElement validator, out string name, out IEnumerable<ProjectType> projectTypes)
            {
                name = validator.Attribute(XmlAttributes.Name)?.Value;

                // ParseProjectTypes is an iterator, so the stored sequence is parsed again each
                // time it is enumerated, in the Any call below and in every Contains call from
                // CanValidate.
                projectTypes = ParseProjectTypes(validator.Attribute(XmlAttributes.ProjectTypes)?.Value);

                return !string.IsNullOrWhiteSpace(name) && projectTypes.Any();
            }

            private static readonly TypeConverter ProjectTypeConverter = TypeDescriptor.GetConverter(typeof(ProjectType));

            private static IEnumerable<ProjectType> ParseProjectTypes(string projectTypes)
            {
                if (!string.IsNullOrWhiteSpace(projectTypes))
                {
                    // Splits on commas and drops empty pieces: "SyriTro,,DCS" gives two pieces.
                    // Spaces are not trimmed, so "SyriTro, DCS" passes " DCS" with its leading
                    // space to the converter.
                    string[] types = projectTypes.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                    if (types != null)
                    {
                        foreach (string type in types)
                        {
                            // Only conversion results that are a ProjectType are yielded; anything
                            // else is dropped.
                            if (ProjectTypeConverter.ConvertFromString(type) is ProjectType t)
                            {
                                yield return t;
                            }
                        }
                    }
                }
            }

            private struct XmlNodes
            {
                public const string Validators = "validators";

                public const string Validator = "validator";
            }

            private struct XmlAttributes
            {
                public const string Name = "name";

                public const string ProjectTypes = "projectTypes";
            }
        }
    }
}
