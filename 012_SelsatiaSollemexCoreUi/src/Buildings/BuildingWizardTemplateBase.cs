/*
 * Abstract base for building wizard templates. Subclasses supply Title, Description and Execute,
 * and use the protected helpers to turn enum values into localized text and to store locations.
 * Create saves a location through the given repository and then lets each zone service add-on
 * create its default association for that location.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Universal.Types;
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Ui.Interfaces.Buildings;
using Selsatia.Sollemex.Universal.Extensions;

namespace Selsatia.Sollemex.Core.Ui.Buildings
{
    public abstract class BuildingWizardTemplateBase : IBuildingWizardTemplate
    {
        /// <summary>
        /// One converter instance is shared by all templates and used for both enum types.
        /// </summary>
        private static readonly EnumValueToLocalizedTextConverter Converter = new EnumValueToLocalizedTextConverter();

        private readonly IEnumerable<IZoneServiceAddOn> zoneServiceAddOns;
        /// <summary>
        /// Plain backing field. Setting IsChecked raises no change notification.
        /// </summary>
        private bool isChecked;

        public abstract string Title { get; }
        public abstract string Description { get; }
        public abstract void Execute();

        protected BuildingWizardTemplateBase(IRepositoryFactory repositoryFactory,
            ITypedElementTemplateFactory typedElementTemplateFactory, IEnumerable<IZoneServiceAddOn> zoneServiceAddOns)
        {
            this.zoneServiceAddOns = zoneServiceAddOns;
            RepositoryFactory = repositoryFactory;
            TypedElementTemplateFactory = typedElementTemplateFactory;
        }

        public bool IsChecked
        {
            get { return isChecked; }
            set { isChecked = value; }
        }

        protected IRepositoryFactory RepositoryFactory { get; }

        protected ITypedElementTemplateFactory TypedElementTemplateFactory { get; }

        /// <summary>
        /// Uses the current UI culture. If the converter returns null or a non-string value, the
        /// enum member's name is used instead.
        /// </summary>
        protected string GetBuildingTypeString(TypedElementSubTypeEnum subType)
        {
            return Converter.Convert(subType, typeof(string), null, System.Globalization.CultureInfo.CurrentUICulture) as string ?? subType.ToString();
        }

        protected string GetRoomTypeString(UiTypeEnum room)
        {
            return Converter.Convert(room, typeof(string), null, System.Globalization.CultureInfo.CurrentUICulture) as string ?? room.ToString();
        }

        /// <summary>
        /// The repository create comes first so that the add-ons work with a location that already
        /// exists in the repository. Each add-on receives null as its third argument.
        /// </summary>
        protected void Create(IRepository repository, ILocationModel location)
        {
            repository.Create(location);

            zoneServiceAddOns.ForEach(zs => zs.CreateDefaultAssociation(repository, location, null));
        }
    }
}
