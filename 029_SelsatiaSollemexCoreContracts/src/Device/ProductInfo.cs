/*
 * Describes a product by language code, name and number. Equality compares all three strings
 * exactly and case-sensitively.
 */
using System;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public class ProductInfo : IEquatable<ProductInfo>
    {
        public ProductInfo(string languageCode, string productName, string productNumber)
        {
            this.LanguageCode = languageCode;
            this.ProductName = productName;
            this.ProductNumber = productNumber;
            
        }

        /// <summary>
        /// Uses empty strings instead of nulls, so two instances built this way compare equal.
        /// </summary>
        public ProductInfo()
        {
            this.ProductName = string.Empty;
            this.ProductNumber = string.Empty;
            this.LanguageCode = string.Empty;
        }

        public string LanguageCode { get; set; }

        public string ProductName { get; set; }

        public string ProductNumber { get; set; }

        /// <summary>
        /// A null argument returns false; otherwise all three properties must match.
        /// </summary>
        public bool Equals(ProductInfo other)
        {
            if (other == null)
            {
                return false;
            }

            return other.LanguageCode == this.LanguageCode &&
                   other.ProductName == this.ProductName &&
                   other.ProductNumber == this.ProductNumber;
        }
    }
}
