using LogicModule.ObjectModel;
using LogicModule.ObjectModel.TypeSystem;

namespace LogicModule.Nodes.Helpers
{
	public static class DatapointHelpers
	{
		/// <summary>
		/// Creates a port of the data point's type, or an ANY port while no data point is chosen.
		/// </summary>
		public static IValueObject CreateValueObjectFromDatapoint(INodeContext context, DataPointValueObject datapoint, string name)
		{
			var typeService = context.GetService<ITypeService>();
			return typeService.CreateValueObject(datapoint.HasValue ? datapoint.Value.PortType : "ANY", name, null);
		}
	}
}
