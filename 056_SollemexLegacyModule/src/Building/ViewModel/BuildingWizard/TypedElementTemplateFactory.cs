/*
 * Builds unsaved typed-element templates for the building wizard. Create makes a fresh id under
 * the parent's Uri, fetches the standard typed-element template, wraps both in a DynamicTemplate
 * and fills in its fields. CreateBuilding does the same with the currently opened project as
 * parent. Nothing is stored here: callers pass the result to a repository's Create and later call
 * SaveChanges. The parent must already have an Id when Create is called, because that Id's Uri is
 * the base for the new one.
 */
using System;
using System.ComponentModel;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
using Selsatia.Sollemex.ConfigurationServiceClient.Service;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Model;
using Selsatia.Sollemex.Universal.Types;
using Selsatia.Sollemex.Models;

namespace Sollemex.LegacyModule.Building.ViewModel.BuildingWizard
{
    public class TypedElementTemplateFactory : ITypedElementTemplateFactory
    {
        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly ITemplateFetcher templateFetcher;

        public TypedElementTemplateFactory(ITemplateFetcher templateFetcher, ICurrentProjectProvider currentProjectProvider)
        {
            this.templateFetcher = templateFetcher;
            this.currentProjectProvider = currentProjectProvider;
        }

        public IDynamicTemplate Create(TypedElementSubTypeEnum subType, TypedElementRoomSubTypeEnum roomSubType,
                                       string entityName, IIdObject parentId, int smartIndex)
        {
            // The id is made first so the same IdObject can be handed to the DynamicTemplate and
            // also copied into its EntityId field.
            var id = CreateIdObjectFromParentUri(parentId);
            var templateInterface = templateFetcher.GetTemplate(EntityType.Typedelement, TemplateRepresentation.Standard);
            var dynamicTemplate = new DynamicTemplate(templateInterface, id, EntityType.Typedelement);
            SetValuesOnTemplate(subType, roomSubType, entityName, dynamicTemplate, id, smartIndex);
            return dynamicTemplate;
        }

        public IDynamicTemplate CreateBuilding(string entityName, int smartIndex)
        {
            // Buildings sit directly under the project, so the opened project's Id becomes the
            // parent.
            IIdObject parentId = currentProjectProvider.GetCurrentOpenedProject().Id;
            return Create(TypedElementSubTypeEnum.Building, TypedElementRoomSubTypeEnum.None, entityName, parentId, smartIndex);
        }

        private static IdObject CreateIdObjectFromParentUri(IIdObject parentId)
        {
            return Repository.CreateNewId(parentId.Uri, QualifiedName.Typedelement);
        }

        /// <summary>
        /// Fields are set through dynamic dispatch, so their names are bound only at run time and a
        /// misspelled name compiles but fails when called. The enum converters turn values into
        /// their names, so Building becomes "Building" and None becomes "None". SmartIndex is
        /// stored as given.
        /// </summary>
        private static void SetValuesOnTemplate(TypedElementSubTypeEnum subType, TypedElementRoomSubTypeEnum roomSubType,
                                                string entityName, DynamicTemplate dynamicTemplate, IdObject entityId, int smartIndex)
        {
            ((dynamic)dynamicTemplate).EntityId = entityId.Id;
            ((dynamic)dynamicTemplate).EntityName = entityName;
            ((dynamic)dynamicTemplate).Subtype = TypeDescriptor.GetConverter(typeof(TypedElementSubTypeEnum)).ConvertTo(subType, typeof(string));
            ((dynamic)dynamicTemplate).Roomtype = TypeDescriptor.GetConverter(typeof(TypedElementRoomSubTypeEnum)).ConvertTo(roomSubType, typeof(string));
            ((dynamic)dynamicTemplate).SmartIndex = smartIndex;
        }
    }
}
