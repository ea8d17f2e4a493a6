namespace Selsatia.Sollemex.Core.EndUserDoc.Report.Sections
{
    //Must not be internal for Telerik report access
    public class GenericStringDataSource
    {
        /// <summary>
        /// Single line of text bound by a report item.
        /// </summary>
        public string Text { get; set; }
    }
}
