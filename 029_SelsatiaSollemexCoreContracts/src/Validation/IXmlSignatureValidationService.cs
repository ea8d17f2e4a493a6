namespace Selsatia.Sollemex.Core.Contracts.Validation
{
    public interface IXmlSignatureValidationService
    {
        /// <summary>
        /// Validiert die übergebene xml part der xml part einer Obvobex.
        /// </summary>
        /// <param name="xmlContent"></param>
        /// <param name="allowedSignatures"></param>
        /// <returns></returns>
        bool ValidateXml(string xmlContent, int? allowedSignatures = null);
    }
}
