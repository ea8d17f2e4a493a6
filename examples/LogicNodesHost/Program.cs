using System;
using LogicModule.Nodes;
using LogicModule.ObjectModel;
using LogicModule.ObjectModel.TypeSystem;

namespace LogicNodesHost
{
	/// <summary>
	/// Does the host's part: creates nodes with a context and services, sets inputs, runs Startup and Execute and
	/// prints the outputs.
	/// </summary>
	internal static class Program
	{
		private static void Main()
		{
			var scheduler = new SchedulerService(new DateTime(2024, 1, 1, 8, 0, 0, DateTimeKind.Utc));
			var context = new NodeContext()
				.Add<ITypeService>(new TypeService())
				.Add<ISchedulerService>(scheduler)
				.Add<IEditorService>(new EditorService())
				.Add<IPersistenceService>(new PersistenceService())
				.Add<IDataPointService>(new DataPointService());

			var gate = new AndGate(context);
			gate.InputCount.Value = 3;
			gate.Startup();
			gate.Inputs[0].Value = true;
			gate.Inputs[1].Value = true;
			gate.Inputs[2].Value = false;
			NodeRuntime.Execute(gate);
			Console.WriteLine("AndGate(true, true, false) -> Output = " + gate.Output);
			gate.Inputs[2].Value = true;
			NodeRuntime.Execute(gate);
			Console.WriteLine("AndGate(true, true, true)  -> Output = " + gate.Output);

			var delay = new OnOffDelay(context);
			delay.Startup();
			delay.Input.Value = true;
			NodeRuntime.Execute(delay);
			Console.WriteLine("OnOffDelay Input = true at " + scheduler.Now.ToString("HH:mm:ss") + " -> Output = '" + delay.Output + "'");
			scheduler.Advance(delay.OnDelayBy.Value);
			Console.WriteLine("OnOffDelay after OnDelayBy " + delay.OnDelayBy.Value + " at " + scheduler.Now.ToString("HH:mm:ss") + " -> Output = " + delay.Output);
		}
	}
}
