namespace Selsatia.Sollemex.Core.Export.SensibleDataEraser.Erasers
{
    using System.Text.RegularExpressions;

    /// <summary>
    /// Matches project entries: projects/$guid.xml.
    /// </summary>
    internal abstract class ProjectModelDataEraserBase : XmlContentEraserBase
    {
        protected override Regex Match { get; } =
            new Regex(@"^" + QualifiedNames.Projects + $@"/{Constants.GuidFileExpression}.xml$");
    }

    /// <summary>
    /// Matches device entries of a project part: projects/$guid/projectparts/$guid/devices/$guid.xml.
    /// </summary>
    internal abstract class DeviceModelDataEraserBase : XmlContentEraserBase
    {
        protected override Regex Match { get; } =
            new Regex(@"^" + QualifiedNames.Projects + $@"/{Constants.GuidFileExpression}/" +
                      QualifiedNames.ProjectParts + $@"/{Constants.GuidFileExpression}/" +
                      QualifiedNames.Devices + $@"/{Constants.GuidFileExpression}.xml$");
    }

    /// <summary>
    /// Matches the sub devices of a device entry.
    /// </summary>
    internal abstract class SubDeviceModelDataEraserBase : XmlContentEraserBase
    {
        protected override Regex Match { get; } =
            new Regex(@"^" + QualifiedNames.Projects + $@"/{Constants.GuidFileExpression}/" +
                      QualifiedNames.ProjectParts + $@"/{Constants.GuidFileExpression}/" +
                      QualifiedNames.Devices + $@"/{Constants.GuidFileExpression}/" +
                      QualifiedNames.SubDevices + $@"/{Constants.GuidFileExpression}.xml$");
    }

    /// <summary>
    /// Matches user entries of a project: projects/$guid/users/$guid.xml.
    /// </summary>
    internal abstract class UserModelDataEraserBase : XmlContentEraserBase
    {
        protected override Regex Match { get; } =
            new Regex(@"^" + QualifiedNames.Projects + $@"/{Constants.GuidFileExpression}/" +
                      QualifiedNames.Users + $@"/{Constants.GuidFileExpression}.xml$");
    }

    /// <summary>
    /// Matches the targets of an alarm system rule of a project part.
    /// </summary>
    internal abstract class AlarmSystemRuleTargetDataEraserBase : XmlContentEraserBase
    {
        protected override Regex Match { get; } =
            new Regex(@"^" + QualifiedNames.Projects + $@"/{Constants.GuidFileExpression}/" +
                      QualifiedNames.ProjectParts + $@"/{Constants.GuidFileExpression}/" +
                      QualifiedNames.AlarmSystemRules + $@"/{Constants.GuidFileExpression}/" +
                      QualifiedNames.AlarmSystemRuleTargets + $@"/{Constants.GuidFileExpression}.xml$");
    }

    /// <summary>
    /// Matches the entries that hold the secure device access settings: the project and its
    /// project parts.
    /// </summary>
    internal abstract class SecureDeviceAccessDataEraserBase : XmlContentEraserBase
    {
        protected override Regex Match { get; } =
            new Regex(@"^" + QualifiedNames.Projects + $@"/{Constants.GuidFileExpression}" +
                      $@"(?:/{QualifiedNames.ProjectParts}/{Constants.GuidFileExpression})?.xml$");
    }
}
