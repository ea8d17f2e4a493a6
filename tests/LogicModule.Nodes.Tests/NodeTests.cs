using System;
using LogicModule.ObjectModel;
using LogicModule.ObjectModel.TypeSystem;
using Xunit;

namespace LogicModule.Nodes.Tests
{
	/// <summary>
	/// Each node family run as the engine runs it: ports set, Startup, then Execute after each change.
	/// </summary>
	public class NodeTests
	{
		private readonly SchedulerService scheduler = new SchedulerService(new DateTime(2024, 3, 4, 12, 0, 0, DateTimeKind.Utc));
		private readonly DataPointService dataPoints = new DataPointService();
		private readonly NodeContext context;

		public NodeTests()
		{
			context = new NodeContext()
				.Add<ITypeService>(new TypeService())
				.Add<ISchedulerService>(scheduler)
				.Add<IEditorService>(new EditorService())
				.Add<IPersistenceService>(new PersistenceService())
				.Add<IDataPointService>(dataPoints);
		}

		private static void Run(ILogicNode node, Action setInputs)
		{
			setInputs();
			NodeRuntime.Execute(node);
		}

		[Fact]
		public void GatesCombineTheirInputs()
		{
			var and = new AndGate(context);
			and.InputCount.Value = 3;
			Assert.Equal(new[] { "Input1", "Input2", "Input3" }, Array.ConvertAll(new[] { 0, 1, 2 }, i => and.Inputs[i].Name));
			Run(and, () => { foreach (var input in and.Inputs) input.Value = true; });
			Assert.True(and.Output.Value);
			Run(and, () => and.Inputs[2].Value = false);
			Assert.False(and.Output.Value);

			var or = new OrGate(context);
			Run(or, () => { or.Inputs[0].Value = false; or.Inputs[1].Value = true; });
			Assert.True(or.Output.Value);

			var xor = new XorGate(context);
			xor.InputCount.Value = 3;
			Run(xor, () => { foreach (var input in xor.Inputs) input.Value = true; });
			Assert.True(xor.Output.Value);

			var not = new NotGate(context);
			Run(not, () => not.Input.Value = true);
			Assert.False(not.Output.Value);

			var latch = new SetResetNorLatch(context);
			Run(latch, () => latch.InputS.Value = true);
			Assert.True(latch.OutputQ.Value && !latch.OutputQNot.Value);
			Run(latch, () => latch.InputS.Value = false);
			Assert.True(latch.OutputQ.Value);
			Run(latch, () => latch.InputR.Value = true);
			Assert.True(!latch.OutputQ.Value && latch.OutputQNot.Value);
			Run(latch, () => latch.InputS.Value = true);
			Assert.True(!latch.OutputQ.Value && !latch.OutputQNot.Value);
		}

		[Fact]
		public void ComparisonsAndHysteresisSwitchAtTheirLimits()
		{
			var compare = new NumericCompare(context);
			Run(compare, () => { compare.Input1.Value = 0.1 + 0.2; compare.Input2.Value = 0.3; });
			Assert.True(compare.Output.Value);
			Run(compare, () => { compare.Operator.Value = ComparisonOperation.Greater; compare.Input1.Value = 0.2; });
			Assert.False(compare.Output.Value);

			var hysteresis = new Hysteresis(context);
			hysteresis.LowerThreshold.Value = 10;
			hysteresis.UpperThreshold.Value = 20;
			hysteresis.Startup();
			Run(hysteresis, () => hysteresis.Trigger.Value = 25);
			Assert.True(hysteresis.Output.Value);
			Run(hysteresis, () => hysteresis.Trigger.Value = 15);
			Assert.True(hysteresis.Output.Value);
			Run(hysteresis, () => hysteresis.Trigger.Value = 5);
			Assert.False(hysteresis.Output.Value);
		}

		[Fact]
		public void ArithmeticDividesAndCounterCountsPersistsAndRestarts()
		{
			var arithmetic = new BasicArithmetic(context);
			Run(arithmetic, () => { arithmetic.Operator.Value = "/"; arithmetic.Input1.Value = 7; arithmetic.Input2.Value = 2; });
			Assert.Equal(3.5, arithmetic.Output.Value);
			Assert.Equal(3, arithmetic.IntegerQuotient.Value);
			Assert.Equal(1, arithmetic.Remainder.Value);
			Assert.Equal("Dividend", arithmetic.Localize("en", "Input1"));
			Run(arithmetic, () => arithmetic.Input2.Value = 0);
			Assert.Equal(3.5, arithmetic.Output.Value);

			var counter = new Counter(context);
			counter.AlarmValue.Value = 2;
			counter.HasRestartInput.Value = "Yes";
			counter.Startup();
			Assert.Equal(0, counter.Output.Value);
			Run(counter, () => counter.IncrementInput.Value = true);
			Run(counter, () => counter.IncrementInput.Value = true);
			Assert.Equal(2, counter.Output.Value);
			Assert.True(counter.Alarm.Value);
			Assert.Equal("2", context.GetService<IPersistenceService>().GetValue(counter, "currentCounterValue"));
			Run(counter, () => counter.Restart.Value = true);
			Assert.Equal(0, counter.Output.Value);
			Assert.False(counter.Alarm.Value);
		}

		[Fact]
		public void PIControllerRespondsAndKeepsIntegratingOnTimeout()
		{
			var controller = new PIController(context);
			controller.Startup();
			Run(controller, () => { controller.SetPoint.Value = 21; controller.Input.Value = 20; });
			// Proportional band 4 % gives gain 25; no time has passed for the integral part yet.
			Assert.Equal(25, controller.Output.Value, 9);
			scheduler.Advance(TimeSpan.FromMinutes(60));
			Assert.True(controller.TimeoutSignal.Value);
			// One hour of error 1 over the reset time of 120 minutes adds half the proportional part.
			Assert.Equal(37.5, controller.Output.Value, 9);
			Run(controller, () => controller.Enabled.Value = false);
			Assert.Equal(0, controller.Output.Value);
		}

		[Fact]
		public void HeaterCoolerPulseIsOnForItsOutputShareOfEachPulseWidth()
		{
			var controller = new HeaterCoolerController(context);
			controller.Startup();
			// A third into the 15 minute pulse width an output of 25 % has its pulse off until the next pulse width starts.
			scheduler.Advance(TimeSpan.FromMinutes(5));
			Run(controller, () => { controller.SetPoint.Value = 21; controller.Input.Value = 20; });
			Assert.Equal(25, controller.Output.Value, 9);
			Assert.False(controller.PulseWidthModulation.Value);
			scheduler.Advance(TimeSpan.FromMinutes(10));
			Assert.True(controller.PulseWidthModulation.Value);
			scheduler.Advance(TimeSpan.FromMinutes(3.75));
			Assert.False(controller.PulseWidthModulation.Value);
		}

		[Fact]
		public void HeaterCoolerPulseFollowsTheFallbackOutputOnTimeout()
		{
			var controller = new HeaterCoolerController(context);
			controller.TimeoutMode.Value = TimeoutMode.Fallback;
			controller.Startup();
			Run(controller, () => { controller.SetPoint.Value = 30; controller.Input.Value = 20; });
			Assert.True(controller.PulseWidthModulation.Value);
			scheduler.Advance(TimeSpan.FromMinutes(60));
			Assert.Equal(0, controller.Output.Value);
			Assert.False(controller.PulseWidthModulation.Value);
		}

		[Fact]
		public void DelayAndWatchdogActWhenTheSchedulerReachesTheirTime()
		{
			var delay = new Delay(context);
			delay.Startup();
			Run(delay, () => delay.Input.Value = "x");
			scheduler.Advance(TimeSpan.FromSeconds(4));
			Assert.False(delay.Output.HasValue);
			scheduler.Advance(TimeSpan.FromSeconds(1));
			Assert.Equal("x", delay.Output.Value);
			Run(delay, () => delay.Input.Value = "y");
			Run(delay, () => delay.Active.Value = false);
			scheduler.Advance(TimeSpan.FromSeconds(10));
			Assert.Equal("x", delay.Output.Value);

			var watchdog = new Watchdog(context);
			watchdog.Startup();
			scheduler.Advance(TimeSpan.FromSeconds(59));
			Run(watchdog, () => watchdog.Input.Value = 1);
			scheduler.Advance(TimeSpan.FromSeconds(59));
			Assert.False(watchdog.Output.HasValue);
			scheduler.Advance(TimeSpan.FromSeconds(1));
			Assert.True(watchdog.Output.Value);
		}

		[Fact]
		public void DelaySendsAnInputThatArrivesWithItsDelayBy()
		{
			var delay = new Delay(context);
			delay.Startup();
			Run(delay, () => { delay.DelayBy.Value = TimeSpan.FromSeconds(2); delay.Input.Value = "x"; });
			scheduler.Advance(TimeSpan.FromSeconds(2));
			Assert.Equal("x", delay.Output.Value);
		}

		[Fact]
		public void AlarmIndicatorAcknowledgeSilencesTheAcousticOutput()
		{
			var alarm = new AlarmIndicator(context);
			alarm.Startup();
			Run(alarm, () => alarm.AlarmInput.Value = true);
			Assert.True(alarm.ConstantAlarmOutput.Value);
			Run(alarm, () => alarm.Acknowledge.Value = true);
			Assert.False(alarm.ConstantAlarmOutput.Value);
			Assert.True(alarm.BlinkOutput.Value);
		}

		[Fact]
		public void HourMeterKeepsItsTotalWhenReadingItBrieflyFails()
		{
			var persistence = new FlakyPersistence();
			var meter = new HourMeter(new NodeContext().Add<ITypeService>(new TypeService()).Add<ISchedulerService>(scheduler).Add<IPersistenceService>(persistence));
			meter.Startup();
			Run(meter, () => meter.Input.Value = true);
			scheduler.Advance(TimeSpan.FromHours(1));
			persistence.ReadFails = true;
			Run(meter, () => meter.Input.Value = false);
			Assert.Equal(TimeSpan.FromHours(1), meter.Output.Value);
			Assert.Equal(TimeSpan.FromHours(1).Ticks.ToString(), persistence.GetValueUnfailing(meter, "currentHourmeterValue"));
		}

		[Fact]
		public void ShadingFollowsTheSunInScope()
		{
			var shading = new ShadingRollerShutters(context);
			shading.ScopeAzimuthStart.Value = 90;
			shading.ScopeAzimuthEnd.Value = 270;
			shading.ScopeHeightStart.Value = 10;
			shading.ScopeHeightEnd.Value = 60;
			Run(shading, () => { shading.SunAzimuthInput.Value = 180; shading.SunHeightInput.Value = 30; });
			Assert.True(shading.OutputInShadingScope.Value && shading.OutputShading.Value && shading.OutputShadingCycle.Value);
			Assert.Equal(60, shading.OutputShutterPosition.Value);
			Run(shading, () => shading.Clearance.Value = false);
			Assert.False(shading.OutputShading.Value);
			Assert.Equal(0, shading.OutputShutterPosition.Value);
		}

		[Fact]
		public void DatapointActionWritesAndDatapointEventReceives()
		{
			var action = new DatapointAction(context);
			action.Datapoint.Value = new DataPoint("1/2/3", "BINARY", DataPointAccess.Write);
			Run(action, () => action.Input.Value = true);

			var dataEvent = new DatapointEvent(context);
			dataEvent.Datapoint.Value = new DataPoint("1/2/3", "BINARY", DataPointAccess.ReadWrite);
			dataEvent.Startup();
			Assert.Equal(true, dataEvent.Output.Value);
			Run(action, () => action.Input.Value = false);
			Assert.Equal(false, dataEvent.Output.Value);
		}

		[Fact]
		public void ConvertersPassOnAndSplitTheirInput()
		{
			var any = new AnyToAny(context);
			Run(any, () => any.Input.Value = "abc");
			Assert.Equal("abc", any.Output.Value);

			var converter = new DateTimeConverter(context);
			Run(converter, () => converter.Input.Value = new DateTime(2024, 3, 4, 5, 6, 7));
			Assert.Equal(new double[] { 4, 3, 2024, 5, 6, 7, 0, 64 },
				new[] { converter.Day.Value, converter.Month.Value, converter.Year.Value, converter.Hour.Value, converter.Minute.Value, converter.Second.Value, converter.DayOfWeek.Value, converter.DayOfYear.Value });
			Assert.Equal("04.03.2024 04.03.24 05:06:07 05:06", string.Join(" ", converter.LongDate.Value, converter.ShortDate.Value, converter.LongTime.Value, converter.ShortTime.Value));
		}

		[Fact]
		public void ValidateReportsInconsistentParameters()
		{
			var hysteresis = new Hysteresis(context);
			hysteresis.LowerThreshold.Value = 30;
			hysteresis.UpperThreshold.Value = 20;
			Assert.Equal("The lower threshold must not be greater than the upper threshold.", hysteresis.Validate("en").Message);

			var shading = new Shading(context);
			shading.ScopeAzimuthStart.Value = 200;
			shading.ScopeAzimuthEnd.Value = 100;
			Assert.True(shading.Validate("en").HasError);
			shading.ScopeAzimuthEnd.Value = 300;
			Assert.False(shading.Validate("en").HasError);
			shading.ScopeHeightStart.Value = 40;
			shading.ScopeHeightEnd.Value = 40;
			Assert.Equal("The start of the height scope must be less than its end.", shading.Validate("en").Message);

			var blinds = new ShadingBlinds(context);
			blinds.ParameterBladePositionHorizontal.Value = 100;
			Assert.True(blinds.Validate("en").HasError);

			var shutters = new ShadingRollerShutters(context);
			shutters.ParameterStepWidth.Value = 30;
			Assert.True(shutters.Validate("en").HasError);

			var stairway = new StairwayLighting(context);
			stairway.OnTime.Value = TimeSpan.FromSeconds(10);
			stairway.HasWarningTime.Value = "Yes";
			stairway.WarningTime.Value = TimeSpan.FromSeconds(20);
			Assert.Equal("The warning time must be shorter than the on time.", stairway.Validate("en").Message);
		}

		private class FlakyPersistence : IPersistenceService
		{
			private readonly PersistenceService values = new PersistenceService();

			public bool ReadFails { get; set; }

			public string GetValue(ILogicNode node, string key) => ReadFails ? throw new CommunicationException("no answer") : values.GetValue(node, key);

			public string GetValueUnfailing(ILogicNode node, string key) => values.GetValue(node, key);

			public void SetValue(ILogicNode node, string key, string value) => values.SetValue(node, key, value);
		}
	}
}
