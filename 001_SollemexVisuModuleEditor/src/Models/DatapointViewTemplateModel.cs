namespace Sollemex.VisuModule.Editor.Models
{
   /// <summary>
   /// A data point slot of a channel library entry, copied into a DatapointView when a channel
   /// view is created.
   /// </summary>
   public class DatapointViewTemplateModel : IDatapointViewTemplateModel
   {
      public DatapointViewTemplateModel(string datapointUrn, int index, string datapointName, bool mandatory, string valueTypeUrn)
      {
         DatapointUrn = datapointUrn;
         Index = index;
         DatapointName = datapointName;
         Mandatory = mandatory;
         ValueTypeUrn = valueTypeUrn;
      }

      public string DatapointUrn { get; private set; }

      public int Index { get; private set; }

      public string DatapointName { get; private set; }

      public bool Mandatory { get; private set; }

      public string ValueTypeUrn { get; private set; }
   }
}
