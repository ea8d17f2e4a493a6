/*
 * Turns a project template stream into a conversion result that holds at most one project.
 * CreateModel rewinds the stream, loads it as XML, requires a root element named "root" and hands
 * it to the first injected parser that accepts it. The parsed configuration is then validated.
 * Only a valid one is built into a Project, whose settings, typed elements, devices, functions and
 * users are filled in that order by part factories looked up by type. Errors from reading, parsing
 * and validation gather in one ResultDetails object that is returned with the result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Autofac.Features.Indexed;
using Selsatia.Sollemex.Core.Contracts.ProjectConverter;
using Selsatia.Sollemex.Core.Contracts.ProjectCreation;
using Selsatia.Sollemex.Core.Project.ProjectConverter.Template.Models;
using Selsatia.Sollemex.Core.Project.ProjectConverter.Template.Parser;
using Selsatia.Sollemex.Core.Project.ProjectConverter.Template.Rules;
using Selsatia.Sollemex.Core.Project.ProjectCreation.Models;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Helper;
using IProject = Selsatia.Sollemex.Core.Contracts.ProjectCreation.IProject;
using IDevice = Selsatia.Sollemex.Core.Contracts.ProjectCreation.IDevice;
using IFunction = Selsatia.Sollemex.Core.Contracts.ProjectCreation.IFunction;
using IProjectSettings = Selsatia.Sollemex.Core.Contracts.ProjectCreation.IProjectSettings;
using IUser = Selsatia.Sollemex.Core.Contracts.ProjectCreation.IUser;

namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Template
{
    public class ProjectTemplateFactory : IProjectTemplateFactory
    {
        /// <summary>
        /// The part factory index is keyed by interface type, and the only keys requested are the
        /// five interfaces passed to CreateItems in TryCreateProject.
        /// </summary>
        public ProjectTemplateFactory(
            IEnumerable<IConfigurationParser> configurationParsers,
            IProjectTemplateValidator projectTemplateValidator,
            IIndex<Type, IProjectTemplatePartFactory> typedPartFactories)
        {
            this.configurationParsers = configurationParsers;
            this.projectTemplateValidator = projectTemplateValidator;
            this.typedPartFactories = typedPartFactories;
        }

        public IConversionResult CreateModel(Stream stream)
        {
            try
            {
                // A single details collector is passed through reading, parser lookup and
                // validation, so the returned Details gathers entries from every stage.
                var result = new ResultDetails();

                if (!TryReadConfiguration(result, stream, out var configuration))
                {
                    // A read failure still returns the collected details, such as an XML load
                    // error or a missing parser.
                    return CreateFailedResult(ProjectTemplateConverterResource.ProjectTemplateFileCouldNotBeRead, result);
                }

                // Success or PartialSuccess keeps the built projects, and PartialSuccess picks the
                // warnings message instead of the plain success message. Any other outcome gives a
                // Failed result with no content.
                return TryCreateContent(result, configuration, out var projects, out var status) && projects != null
                    ? new ConversionResult
                    {
                        Header = ProjectTemplateConverterResource.ProjectTemplateImportHeaderOnSuccess,
                        Message = status == ConversionResultEnum.PartialSuccess
                            ? ProjectTemplateConverterResource.ProjectTemplateImportMessageOnWarnings
                            : ProjectTemplateConverterResource.ProjectTemplateImportMessageOnSuccess,
                        Result = status,
                        Details = result,
                        Content = projects
                    }
                    : new ConversionResult
                    {
                        Result = ConversionResultEnum.Failed,
                        Header = ProjectTemplateConverterResource.ProjectTemplateImportHeaderOnFailure,
                        Message = ProjectTemplateConverterResource.ProjectTemplateImportMessageOnFailure,
                        Details = result,
                        Content = null
                    };
            }
            catch (Exception e)
            {
                // Exceptions that escape the steps above lose the collected details, so the caller
                // gets only the exception message.
                return CreateFailedResult(e.Message, null);
            }
        }

        private bool TryReadConfiguration(IResultDetails details, Stream stream, out IConfiguration configuration)
        {
            try
            {
                // Rewinding lets a stream that was already read be loaded again. A non-seekable
                // stream throws here, and the catch below records that as an integration error.
                stream.Position = 0;
                var content = XElement.Load(stream);
                // The root name is compared by local name only, so any XML namespace is ignored. A
                // root with a different name yields null without adding a detail entry, so only
                // the generic read-failure message reports it.
                configuration = content != null && content.Name.LocalName.Equals(RootNodeName) &&
                                TryFindParser(details, content, out var parser)
                    ? parser.Parse(content) ?? null
                    : null;
                return configuration != null;
            }
            catch (Exception e)
            {
                // Malformed XML or a throwing parser is recorded as an IntegrationError and turned
                // into a false return, so CreateModel never sees the exception.
                details.AddError(e.Message, ResultDetailTypeEnum.IntegrationError);
                configuration = null;
                return false;
            }
        }

        private bool TryFindParser(IResultDetails details, XElement content, out IConfigurationParser configurationParser)
        {
            // Parsers are tried in injection order, and when several accept the same root the
            // earliest one wins.
            var foundParser = configurationParsers.FirstOrDefault(parser => parser.CanParse(content));

            if (foundParser != null)
            {
                configurationParser = foundParser;
            }
            else
            {
                configurationParser = null;
                // The only detail recorded when no parser accepts the content is the wrong-version
                // message.
                details.AddError(ProjectTemplateConverterResource.ProjectTemplateImportWrongVersion, ResultDetailTypeEnum.IntegrationError);
            }

            return configurationParser != null;
        }

        private bool TryCreateContent(IResultDetails details, IConfiguration configuration, out IEnumerable<IProject> projects, out ConversionResultEnum result)
        {
            // The project is wrapped in a one-element array, and on failure an empty array is
            // returned instead of null.
            projects = TryCreateProject(details, configuration, out var project, out result)
                ? new[] {project}
                : new IProject[0];
            return result == ConversionResultEnum.PartialSuccess || result == ConversionResultEnum.Success;
        }

        private bool TryCreateProject(IResultDetails details, IConfiguration configuration, out IProject project, out ConversionResultEnum result)
        {
            // A null validation result counts as failure and adds no details.
            var validation = projectTemplateValidator.Validate(configuration);
            if (validation != null)
            {
                if (validation.IsValid)
                {
                    var template = new ProjectCreation.Models.Project
                    {
                        ExportToolManufacturer = configuration.ExportToolManufacturer,
                        ExportToolName = configuration.ExportToolName,
                        ExportToolVersion = configuration.ExportToolVersion,
                        ProjectMayHaveValidationProblems = validation.HasWarnings
                    };
                    // Each CreateItems call can clear validation.IsValid when no factory is
                    // registered for its type.
                    CreateItems<IProjectSettings>(validation, configuration, template);
                    CreateItems<ITypedElement>(validation, configuration, template);
                    CreateItems<IDevice>(validation, configuration, template);
                    CreateItems<IFunction>(validation, configuration, template);
                    CreateItems<IUser>(validation, configuration, template);
                    project = template;
                    // IsValid is read again because the part creation above may have cleared it.
                    // For example, a configuration that validated with warnings and has all five
                    // factories gives PartialSuccess, while one missing factory gives Failed and a
                    // false return.
                    result = validation.IsValid
                        ? validation.HasWarnings ? ConversionResultEnum.PartialSuccess : ConversionResultEnum.Success
                        : ConversionResultEnum.Failed;
                    details.Concat(validation.Details);
                    return validation.IsValid;
                }

                details.Concat(validation.Details);
            }

            project = null;
            result = ConversionResultEnum.Failed;
            return false;
        }

        /// <summary>
        /// The type argument serves only as the lookup key. An unregistered type adds an error
        /// naming that type and marks the validation invalid instead of throwing.
        /// </summary>
        private void CreateItems<TCreationType>(IProjectTemplateValidationResult validation, IConfiguration configuration, IProject project)
        {
            if (typedPartFactories.TryGetValue(typeof(TCreationType), out var factory))
            {
                factory.CreateItems(validation, configuration, project);
            }
            else
            {
                validation.Details.AddError(
                    new MessageBuilder(ProjectTemplateConverterResource.ProjectTemplateItemsAreNotSupported)
                        .Replace(typeof(TCreationType)).Build(), ResultDetailTypeEnum.IntegrationError);
                validation.IsValid = false;
            }
        }

        /// <summary>
        /// Compared against the XML root's local name in TryReadConfiguration.
        /// </summary>
        private const string RootNodeName = "root";

        /// <summary>
        /// Shared by both failure paths of CreateModel. It sets the bad-configuration header and
        /// leaves Content unset.
        /// </summary>
        private static readonly Func<string, IResultDetails, ConversionResult> CreateFailedResult =
            (message, details) =>
                new ConversionResult
                {
                    Result = ConversionResultEnum.Failed,
                    Header = ProjectTemplateConverterResource.ProjectTemplateReadErrorBadConfiguration,
                    Message = message,
                    Details = details
                };

        private readonly IEnumerable<IConfigurationParser> configurationParsers;
        private readonly IProjectTemplateValidator projectTemplateValidator;
        private readonly IIndex<Type, IProjectTemplatePartFactory> typedPartFactories;
    }
}
