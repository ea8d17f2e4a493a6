/*
 * Produces the list of URLs for the currently opened project during commissioning, after first
 * rewriting the foreign URNs of the project's objects. GenerateData finds the project node in the
 * project's REST data model. It walks the repository object tree alongside the nested
 * EntityCollection elements of that model. Each object with foreign URN associations gets a URN
 * taken from an associated object, chosen through the injected evaluators or else the first
 * associated one, and is then updated in the repository. It finally returns the project URL
 * followed by one URL per top-level collection, leaving out the qualified names in the exclusion
 * list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Service;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Model;
using Selsatia.Sollemex.Universal.Types;
using System.Xml.Linq;

namespace Selsatia.Sollemex.Core.Commissioning
{
    /// <summary>
    /// CoreCommissioningPlugIn generates the UrlAccessCollection for the currently Opened Project
    /// </summary>
    public class CoreCommissioningPlugIn : ICommissioningPlugIn
    {
        private readonly ICurrentProjectProvider currentProjectProvider;

        private readonly IEntityAddressingScheme entityAddressingScheme;

        private readonly IEnumerable<IMostAppropriateAssociatedObjectEvaluator> mostAppropriateAssociatedObjectEvaluators;

        /// <summary>
        /// Lowercase names of collections left out of the generated URLs, filled only by the
        /// constructor; matching in FilterQualifiedNames is case-sensitive, so the data model
        /// attribute must carry the same lowercase text.
        /// </summary>
        private readonly List<string> excludingQualifiedNames = new List<string>();

        public CoreCommissioningPlugIn(
            ICurrentProjectProvider currentProjectProvider,
            IEntityAddressingScheme entityAddressingScheme,
            IEnumerable<IMostAppropriateAssociatedObjectEvaluator> mostAppropriateAssociatedObjectEvaluators)
        {
            this.currentProjectProvider = currentProjectProvider;
            this.entityAddressingScheme = entityAddressingScheme;
            this.mostAppropriateAssociatedObjectEvaluators = mostAppropriateAssociatedObjectEvaluators;
            SetupExcludingQualifiedNames();
        }

        /// <summary>
        /// Generate the UrlAccessData for the currently Opened Project
        /// Uses the DataModel of the Opened Project to determine the UrlAccessData by kind IncludingCollection
        /// </summary>
        public GenerationResult GenerateData(IPhysicalDeviceModel device, IRepository repository)
        {
            var result = new List<Tuple<string, bool>>();

            var openedProject = this.currentProjectProvider.GetCurrentOpenedProject();

            // Takes the first element at any depth whose qualified-name attribute equals the
            // string form of QualifiedName.Projects; if there is none, nothing is patched and the
            // result is empty.
            var projectDataModel = openedProject.RestDataModel.Descendants().FirstOrDefault(d => d.Attributes().Any(a => a.Name == DataModelConstants.QualifiedNameAttributeName && a.Value.Equals(TypeDescriptor.GetConverter(typeof(QualifiedName)).ConvertToString(QualifiedName.Projects))));

            if (projectDataModel != null)
            {
                // Patching writes to the repository and runs before the URL list is built, with
                // the project itself as the root of the walk, paired with its data model element.
                PatchAllGdsObjectUrns(openedProject, projectDataModel, repository);

                // add project url
                result.Add(new Tuple<string, bool>(openedProject.Id.UriString, false));

                // The project URL carries false and every child collection URL true.
                result.AddRange(this.ReadIncludingCollectionFromDataModel(openedProject.Id.Uri, projectDataModel));
            }

            return new GenerationResult(result);
        }

        public bool CanGenerateData(IPhysicalDeviceModel device)
        {
            return true;
        }

        private void PatchAllGdsObjectUrns(IServiceObject serviceObject, XContainer dataModelFragment, IRepository repository)
        {
            this.PatchUrn(serviceObject, repository);

            // Only direct EntityCollection children of this fragment are followed, and each is
            // passed down as the fragment for the next level, so the walk mirrors the data model's
            // nesting.
            var childCollections = dataModelFragment.Elements().Where(e => e.Name == XmlNamespace.Configuration + "EntityCollection");
            foreach (var childCollection in childCollections)
            {
                var qualifiedName = TypeDescriptor.GetConverter(typeof(QualifiedName)).ConvertFrom(childCollection.Attribute(DataModelConstants.QualifiedNameAttributeName)?.Value);

                if (qualifiedName is QualifiedName castedQualifiedName)
                {
                    // Device collections and everything beneath them are not walked, and neither
                    // are elements whose qualified name does not convert to a QualifiedName.
                    if (!castedQualifiedName.Equals(QualifiedName.Device))
                    {
                        var children = repository.GetChildCollection<IServiceObject>(serviceObject, castedQualifiedName);

                        if (children != null)
                        {
                            foreach (var child in children)
                            {
                                this.PatchAllGdsObjectUrns(child, childCollection, repository);
                            }
                        }
                    }
                }
            }
        }

        private void PatchUrn(IServiceObject child, IRepository repository)
        {
            // Objects that are not IGdsObject, or that have no foreign URN association types, are
            // neither changed nor updated.
            if (child is IGdsObject gdsObject && gdsObject.ForeignUrnAssociationCollection != null && gdsObject.ForeignUrnAssociationCollection.Any())
            {
                string foreignUrn = null;

                foreach (var foreignUrnAssociationType in gdsObject.ForeignUrnAssociationCollection)
                {
                    var gdsObjects = repository.GetAssociatedEntities<IGdsObject>(gdsObject, foreignUrnAssociationType)?.ToArray() ?? Array.Empty<IGdsObject>();

                    // Association types are tried in order, and the first one giving a non-empty
                    // URN wins, so later ones are not queried.
                    if (this.TryEvaluateForeignUrn(out var newForeignUrn, gdsObjects))
                    {
                        foreignUrn = newForeignUrn;
                        break;
                    }
                }

                // Because the URN is cleared first, an object for which no association yields a
                // URN ends up with an empty foreign URN and is still written back by Update.
                gdsObject.SetForeignUrn(string.Empty);

                if (!string.IsNullOrEmpty(foreignUrn))
                {
                    gdsObject.SetForeignUrn(foreignUrn);
                }

                repository.Update(child);
            }
        }

        /// <summary>
        /// Returns true only with a non-empty URN. The first evaluator whose CanEvaluate accepts
        /// the objects decides, and if it returns no object the method fails without trying the
        /// fallback. The fallback, the URN of the first object, applies only when no evaluator
        /// accepts them. An empty array gives false and a null URN.
        /// </summary>
        private bool TryEvaluateForeignUrn(out string foreignUrn, params IGdsObject[] gdsObjects)
        {
            if (gdsObjects.Any())
            {
                var mostAppropriateAssociatedObjectEvaluator = this.mostAppropriateAssociatedObjectEvaluators.FirstOrDefault(ev => ev.CanEvaluate(gdsObjects));

                if (mostAppropriateAssociatedObjectEvaluator != null)
                {
                    var mostAppropriatedAssociatedObject = mostAppropriateAssociatedObjectEvaluator.Evaluate(gdsObjects);

                    if (mostAppropriatedAssociatedObject != null)
                    {
                        foreignUrn = this.entityAddressingScheme.GetUrn(mostAppropriatedAssociatedObject);

                        return !string.IsNullOrEmpty(foreignUrn);
                    }

                    foreignUrn = null;

                    return false;
                }
            }

            // fallback
            if (gdsObjects.Any())
            {
                var gdsObject = gdsObjects.FirstOrDefault();

                if (gdsObject != null)
                {
                    foreignUrn = this.entityAddressingScheme.GetUrn(gdsObject);

                    return !string.IsNullOrEmpty(foreignUrn);
                }
            }

            foreignUrn = null;

            return false;
        }

        private IEnumerable<Tuple<string, bool>> ReadIncludingCollectionFromDataModel(RestUri projectUrl, XContainer project)
        {
            // Reads only direct children of the project element, lazily as AddRange enumerates
            // them. A child without a qualified-name attribute is kept, since null is never in the
            // exclusion list.
            foreach (var child in project.Elements().Where(this.FilterQualifiedNames()))
            {
                // A missing UriPart attribute yields null, which is passed straight to Append.
                var uriPart = child?.Attribute(XName.Get("UriPart"))?.Value;

                var childUri = projectUrl.Append(uriPart);

                yield return new Tuple<string, bool>(childUri.OriginalString, true);
            }
        }

        private void SetupExcludingQualifiedNames()
        {
            this.excludingQualifiedNames.Add(QualifiedName.Device.ToString().ToLowerInvariant());
            this.excludingQualifiedNames.Add(QualifiedName.DeviceActuatorAssociation.ToString().ToLowerInvariant());
            this.excludingQualifiedNames.Add(QualifiedName.DpaAssignment.ToString().ToLowerInvariant());
        }

        private Func<XElement, bool> FilterQualifiedNames()
        {
            return elem => !this.excludingQualifiedNames.Contains(elem?.Attribute(DataModelConstants.QualifiedNameAttributeName)?.Value);
        }
    }
}
