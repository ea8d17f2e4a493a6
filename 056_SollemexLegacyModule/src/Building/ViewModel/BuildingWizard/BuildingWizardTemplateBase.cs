/*
 * Common base for building wizard templates: subclasses provide Title, Description and Execute,
 * and receive the repository and typed element template factories. Helpers turn subtype and room
 * enum values into display text. IsChecked is a plain flag that the wizard reads to pick the
 * template to run.
 */
namespace Sollemex.LegacyModule.Building.ViewModel.BuildingWizard
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
    using Selsatia.Sollemex.Universal.Types;
    using Sollemex.LegacyModule.Building.Converter;
    using System.Globalization;

    /// <summary>
    /// Provides a BuilidinWizard-Template.
    /// </summary>
    public abstract class BuildingWizardTemplateBase : IBuildingWizardTemplate
    {
        protected readonly IRepositoryFactory RepositoryFactory;
        protected readonly ITypedElementTemplateFactory TypedElementTemplateFactory;
        /// <summary>
        /// One static converter instance is shared by all templates.
        /// </summary>
        private static readonly EnumValueToLocalizedTextConverter Converter = new EnumValueToLocalizedTextConverter();
        private bool isChecked;

        public abstract string Title { get; }

        public abstract string Description { get; }

        public abstract void Execute();

        /// <summary>
        /// Initializes a new instance of the <see cref="BuildingWizardTemplateBase" /> class. 
        /// </summary>
        /// <param name="repositoryFactory">Factory for creating repositories.</param>
        protected BuildingWizardTemplateBase(IRepositoryFactory repositoryFactory, ITypedElementTemplateFactory typedElementTemplateFactory)
        {
            this.RepositoryFactory = repositoryFactory;
            this.TypedElementTemplateFactory = typedElementTemplateFactory;
        }

        /// <summary>
        /// Gets or sets the value which indicates whether the template is checked or not.
        /// </summary>
        public bool IsChecked
        {
            get
            {
                return this.isChecked;
            }

            set
            {
                // Setting the flag raises no change notification.
                this.isChecked = value;
            }
        }

        protected string GetBuildingTypeString(TypedElementSubTypeEnum subType)
        {
            // Converts with the current UI culture; when the converter returns null or a
            // non-string, the enum's ToString name is used instead.
            var text = Converter.Convert(subType, typeof(string), null, CultureInfo.CurrentUICulture) as string;
            return text ?? subType.ToString();
        }

        protected string GetRoomTypeString(TypedElementRoomSubTypeEnum room)
        {
            // Same fallback as GetBuildingTypeString, applied to room subtypes.
            var text = Converter.Convert(room, typeof(string), null, CultureInfo.CurrentUICulture) as string;
            return text ?? room.ToString();
        }
    }
}
