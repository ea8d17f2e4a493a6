namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Terminal.Models
{
    /// <summary>
    /// Describes a product model.
    /// </summary>
    public interface IProduct
    {
        /// <summary>
        /// Gets the identifier.
        /// </summary>
        int? Id { get; }

        /// <summary>
        /// Gets the name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the quantity.
        /// </summary>
        int? Quantity { get; }

        /// <summary>
        /// Gets the manufacturer identifier.
        /// </summary>
        int? ManufacturerId { get; }

        /// <summary>
        /// Gets the partner article number.
        /// </summary>
        string PartnerArticle { get; }

        /// <summary>
        /// Gets the order number.
        /// </summary>
        string OrderNumber { get; }

        /// <summary>
        /// Gets the article number.
        /// </summary>
        string ArticleNumber { get; }

        /// <summary>
        /// Gets the EAN number.
        /// </summary>
        string Ean { get; }

        /// <summary>
        /// Gets the gross price.
        /// </summary>
        double? GrossPrice { get; }

        /// <summary>
        /// Gets the product link.
        /// </summary>
        string Link { get; }

        /// <summary>
        /// Gets the packaging units.
        /// </summary>
        string PackagingUnits { get; }

        /// <summary>
        /// Gets the module width.
        /// </summary>
        string ModuleWidth { get; }

        /// <summary>
        /// Gets the installation time.
        /// </summary>
        double? InstallationTime { get; }

        /// <summary>
        /// Gets the programming time.
        /// </summary>
        double? ProgrammingTime { get; }

        /// <summary>
        /// Gets the connection time.
        /// </summary>
        double? ConnectionTime { get; }

        /// <summary>
        /// Gets the wiring system time.
        /// </summary>
        double? WiringSystemTime { get; }

        /// <summary>
        /// Gets the connection material costs.
        /// </summary>
        double? ConnectionMaterialCosts { get; }

        /// <summary>
        /// Gets the wiring system material costs.
        /// </summary>
        double? WiringSystemMaterialCosts { get; }
    }
}
