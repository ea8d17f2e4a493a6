/*
 * Builds, from an embedded XML resource, a list of systems with the project types that each system
 * and each of its applications accepts for creation and for selection. Systems parses lazily and
 * caches the array, walking systems, then their project elements, then their applications. A
 * system's per-type flags, after feature-toggle filtering and inversion, form the system's own
 * lists and also serve as defaults that each application's project elements may override. Elements
 * with a missing or unknown type are skipped, and a system with no usable project element is
 * dropped.
 */
namespace Selsatia.Sollemex.Core.ProjectScope
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Xml.Linq;

	using Selsatia.Sollemex.Core.Contracts;
	using Selsatia.Sollemex.Core.Contracts.Projects;
	using Selsatia.Sollemex.Universal.FeatureToggles;

	using NotTranslatedResources = Selsatia.Sollemex.NotTranslatedResources.Resources;

	public class SystemSettingDependencyParser : ISystemSettingDependencyParser
	{
		private const string NodeSystems = "systems";

		private const string NodeSystem = "system";

		private const string NodeApplications = "applications";

		private const string NodeApplication = "application";

		private const string NodeProjects = "projects";

		private const string NodeProject = "project";

		private const string NodeFeatures = "features";

		private const string NodeFeature = "feature";

		private const string AttributeFeatureEffect = "effect";

		private const string AttributeType = "type";

		private const string AttributeCreation = "creation";

		private const string AttributeSelection = "selection";

		private const string AttributeName = "name";

		private ISystemDependencySystemEntry[]? systems;

		/// <summary>
		/// Parsed on first read and cached, so later reads return the same array even if feature
		/// toggles have changed since.
		/// </summary>
		public IEnumerable<ISystemDependencySystemEntry> Systems => this.systems ??= this.ParseXml()?.ToArray() ?? Array.Empty<ISystemDependencySystemEntry>();

		private IEnumerable<ISystemDependencySystemEntry> ParseXml()
		{
			var document = XDocument.Parse(NotTranslatedResources.SystemAndApplicationDependencies);
			// A missing root or no system elements gives an empty result rather than an error.
			var xmlSystems = document?.Element(NodeSystems)?.Elements(NodeSystem) ?? Array.Empty<XElement>();
			foreach (var element in xmlSystems)
			{
				var system = this.ParseSystem(element);
				if (system != null)
				{
					yield return system;
				}
			}
		}

		private ISystemDependencySystemEntry? ParseSystem(XElement systemElement)
		{
			var systemTypeAttribute = systemElement.Attribute(AttributeType)?.Value;
			if (systemTypeAttribute == null)
			{
				return null;
			}

			// A type name the enum does not define drops the whole system.
			if (!Enum.TryParse(systemTypeAttribute, true, out SystemTypeEnum systemType))
			{
				return null;
			}

			// Fails when no project element survives filtering, which drops the system; the two
			// dictionaries hold a flag per type, false ones included.
			if (!this.TryParseProjectTypes(systemElement, out var systemCreationTypes, out var systemSelectionTypes))
			{
				return null;
			}

			// ToArray runs the lazy application parsing now, against the system's flag
			// dictionaries.
			var applications = this.ParseApplications(systemElement, systemCreationTypes, systemSelectionTypes)?.ToArray();
			if (applications == null)
			{
				return null;
			}

			// Only types flagged true join the system's own list; false entries stay in the
			// dictionary so an application can still switch them on. Example: KNXProject true and
			// FLEXProject false gives just KNXProject here.
			var systemCreationProjectTypes = systemCreationTypes.Where(type => type.Value).Select(type => type.Key).ToArray();
			if (systemCreationProjectTypes == null)
			{
				return null;
			}

			var systemSelectionProjectTypes = systemSelectionTypes.Where(type => type.Value).Select(type => type.Key).ToArray();
			if (systemSelectionProjectTypes == null)
			{
				return null;
			}

			return new SystemDependencySystemEntry(systemType, systemCreationProjectTypes, systemSelectionProjectTypes, applications);
		}

		/// <summary>
		/// Fills one creation flag and one selection flag per project type from the element's
		/// project children, and returns true if at least one type was recorded; a project without
		/// feature elements is always read.
		/// </summary>
		private bool TryParseProjectTypes(XElement? systemElement, out IDictionary<ProjectType, bool> creationTypes, out IDictionary<ProjectType, bool> selectionTypes)
		{
			creationTypes = new Dictionary<ProjectType, bool>();
			selectionTypes = new Dictionary<ProjectType, bool>();
			var xmlProjects = systemElement?.Element(NodeProjects)?.Elements(NodeProject).ToArray() ?? Array.Empty<XElement>();
			foreach (var xmlProject in xmlProjects)
			{
				if (this.TryParseFeatureToggles(xmlProject, out var featureToggles))
				{
					// Features that all have the RecognizeAtAll effect act as a gate, so the
					// project counts only when one of them is on; any invert feature lets the
					// project in whether it is on or off.
					if (featureToggles.Any(featureToggle => featureToggle.Effect != FeatureToggleEffect.RecognizeAtAll)
						|| featureToggles.Any(featureToggle => FeatureToggle.Instance[featureToggle.FeatureName]))
					{
						// Inversion applies only when a feature with that effect is on; example:
						// creation "false" with an enabled InvertCreation feature records true.
						var invertCreation = featureToggles.Any(featureToggle => FeatureToggle.Instance[featureToggle.FeatureName] && featureToggle.Effect == FeatureToggleEffect.InvertCreation);
						var invertSelection = featureToggles.Any(featureToggle => FeatureToggle.Instance[featureToggle.FeatureName] && featureToggle.Effect == FeatureToggleEffect.InvertSelection);
						this.ParseProjectType(xmlProject, creationTypes, selectionTypes, invertCreation, invertSelection);
					}
				}
				else
				{
					this.ParseProjectType(xmlProject, creationTypes, selectionTypes);
				}
			}

			return creationTypes.Any() || selectionTypes.Any();
		}

		/// <summary>
		/// Reads the type and both flags and records them, flipping a flag when asked; a missing or
		/// unknown type records nothing.
		/// </summary>
		private void ParseProjectType(XElement projectElement, IDictionary<ProjectType, bool> creationTypes, IDictionary<ProjectType, bool> selectionTypes, bool invertCreation = false, bool invertSelection = false)
		{
			var typeAttribute = projectElement.Attribute(AttributeType)?.Value;
			if (typeAttribute == null)
			{
				return;
			}

			if (!Enum.TryParse(typeAttribute, true, out ProjectType type))
			{
				return;
			}

			var creation = this.ParseBool(projectElement.Attribute(AttributeCreation));
			var selection = this.ParseBool(projectElement.Attribute(AttributeSelection));

			// Dictionary.Add throws ArgumentException if the same project type appears twice under
			// one element, so each type may be listed once per system or application.
			creationTypes.Add(type, invertCreation ? !creation : creation);
			selectionTypes.Add(type, invertSelection ? !selection : selection);
		}

		/// <summary>
		/// Collects a name and an effect for each feature child that has a name attribute; nameless
		/// features are ignored. The result decides whether TryParseProjectTypes takes the gated
		/// path.
		/// </summary>
		private bool TryParseFeatureToggles(XElement projectElement, out ICollection<FeatureToggleEffects> featureToggles)
		{
			featureToggles = new List<FeatureToggleEffects>();
			var xmlFeatures = projectElement?.Element(NodeFeatures)?.Elements(NodeFeature).ToArray() ?? Array.Empty<XElement>();
			foreach (var xmlFeature in xmlFeatures)
			{
				var featureName = xmlFeature.Attribute(AttributeName)?.Value;
				if (featureName != null)
				{
					featureToggles.Add(new FeatureToggleEffects
					{
						FeatureName = featureName,
						Effect = this.ParseFeatureToggleEffect(xmlFeature),
					});
				}
			}

			return featureToggles.Any();
		}

		/// <summary>
		/// Matching is exact and case-sensitive against the enum member names, unlike the
		/// case-insensitive type parsing; a missing or unmatched value counts as RecognizeAtAll.
		/// </summary>
		private FeatureToggleEffect ParseFeatureToggleEffect(XElement featureElement)
		{
			var effect = featureElement.Attribute(AttributeFeatureEffect)?.Value;
			if (effect == null)
			{
				return FeatureToggleEffect.RecognizeAtAll;
			}

			if (FeatureToggleEffect.InvertCreation.ToString().Equals(effect))
			{
				return FeatureToggleEffect.InvertCreation;
			}

			if (FeatureToggleEffect.InvertSelection.ToString().Equals(effect))
			{
				return FeatureToggleEffect.InvertSelection;
			}

			return FeatureToggleEffect.RecognizeAtAll;
		}

		/// <summary>
		/// Lazy iterator over application children; a system without an applications element yields
		/// none, and applications that fail to parse are skipped.
		/// </summary>
		private IEnumerable<ISystemDependencyApplicationEntry>? ParseApplications(XElement systemElement, IDictionary<ProjectType, bool> creationTypes, IDictionary<ProjectType, bool> selectionTypes)
		{
			var xmlApplications = systemElement.Element(NodeApplications)?.Elements(NodeApplication) ?? Array.Empty<XElement>();
			foreach (var application in xmlApplications)
			{
				var systemApplication = this.ParseApplication(application, creationTypes, selectionTypes);
				if (systemApplication != null)
				{
					yield return systemApplication;
				}
			}
		}

		private ISystemDependencyApplicationEntry? ParseApplication(XElement applicationElement, IDictionary<ProjectType, bool> systemCreationTypes, IDictionary<ProjectType, bool> systemSelectionTypes)
		{
			var applicationTypeAttribute = applicationElement.Attribute(AttributeType)?.Value;
			if (applicationTypeAttribute == null)
			{
				return null;
			}

			if (!Enum.TryParse(applicationTypeAttribute, true, out ApplicationType applicationType))
			{
				return null;
			}

			// An application without project elements gets empty dictionaries, so below it
			// inherits the system's flags unchanged.
			this.TryParseProjectTypes(applicationElement, out var applicationCreationTypes, out var applicationSelectionTypes);
			var projectCreationTypes = this.EvaluateProjectTypesForApplication(systemCreationTypes, applicationCreationTypes)?.ToArray() ?? Array.Empty<ProjectType>();
			var projectSelectionTypes = this.EvaluateProjectTypesForApplication(systemSelectionTypes, applicationSelectionTypes)?.ToArray() ?? Array.Empty<ProjectType>();
			return new SystemDependencyApplicationEntry(applicationType, projectCreationTypes, projectSelectionTypes);
		}

		/// <summary>
		/// Walks only the system's types: an application flag for a type overrides the system flag,
		/// and otherwise the system flag decides, so types named only by the application are
		/// ignored. Example: system KNXProject true and FLEXProject false, with application
		/// FLEXProject true and ServicesProject true, yields KNXProject and FLEXProject.
		/// </summary>
		private IEnumerable<ProjectType> EvaluateProjectTypesForApplication(IDictionary<ProjectType, bool> systemTypes, IDictionary<ProjectType, bool> applicationTypes)
		{
			foreach (var systemType in systemTypes.Keys)
			{
				if (applicationTypes.ContainsKey(systemType))
				{
					if (applicationTypes[systemType])
					{
						yield return systemType;
					}
				}
				else if (systemTypes[systemType])
				{
					yield return systemType;
				}
			}
		}

		/// <summary>
		/// A missing attribute, or a value bool.TryParse rejects, gives the default of true; only
		/// "true" or "false" in any letter case are read. Example: "no" yields true.
		/// </summary>
		private bool ParseBool(XAttribute? attribute = null, bool dafaultValue = true)
		{
			var value = attribute?.Value;
			return value == null || !bool.TryParse(value, out var result) ? dafaultValue : result;
		}

		/// <summary>
		/// Pairs one feature name from the XML with the effect it has on its project element.
		/// </summary>
		private class FeatureToggleEffects
		{
			public string FeatureName { get; set; } = null!;

			public FeatureToggleEffect Effect { get; set; }
		}

		/// <summary>
		/// RecognizeAtAll only gates whether a project element is read; the other two flip its
		/// creation or selection flag.
		/// </summary>
		private enum FeatureToggleEffect
		{
			RecognizeAtAll,
			InvertCreation,
			InvertSelection,
		}
	}
}
