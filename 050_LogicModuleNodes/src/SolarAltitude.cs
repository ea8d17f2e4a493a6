/*
 * Computes the sun's elevation and azimuth for a configured latitude and longitude at the
 * scheduler's current time, and flags twilight when the elevation is below a configurable angle.
 * Execute converts the time to UTC, gets the declination from a fractional day of year, adds the
 * EquationOfTime correction to the clock hours, and feeds both into spherical formulas. Outputs
 * change only when the trigger fires true or a parameter is set.
 */
namespace LogicModule.Nodes
{
	using System;

	using LogicModule.Nodes.Helpers;
	using LogicModule.ObjectModel;
	using LogicModule.ObjectModel.TypeSystem;

	public class SolarAltitude: LogicNodeBase
	{
		private const double DegreeToRadiansFactor = Math.PI / 180;
		private const double RadiansToDegreesFactor = 180 / Math.PI;

		private static readonly DateTime TimeEpoch = new DateTime(2000, 1, 1, 12, 0, 0, DateTimeKind.Utc);

		private readonly ISchedulerService schedulerService;

		public SolarAltitude(INodeContext context)
			: base(context)
		{
			context.ThrowIfNull(nameof(context));
			var typeService = context.GetService<ITypeService>();

			schedulerService = context.GetService<ISchedulerService>();

			Trigger = typeService.CreateBool("BINARY", nameof(Trigger), false);

			Longitude = typeService.CreateDouble("DEGREE", nameof(Longitude), unitSuffix: "°");
			Longitude.MinValue = -180;
			Longitude.MaxValue = 180;

			Latitude = typeService.CreateDouble("DEGREE", nameof(Latitude), unitSuffix: "°");
			Latitude.MinValue = -90;
			Latitude.MaxValue = 90;

			TwilightAngle = typeService.CreateDouble("DEGREE", nameof(TwilightAngle), -6.5, unitSuffix: "°");
			TwilightAngle.MinValue = -18;
			TwilightAngle.MaxValue = 0;

			Height = typeService.CreateDouble("DEGREE", "Elevation", unitSuffix: "°");
			Azimuth = typeService.CreateDouble("DEGREE", nameof(Azimuth), unitSuffix: "°");
			IsTwilight = typeService.CreateBool("BINARY", nameof(IsTwilight));
		}

		[Input(DisplayOrder = 1)]
		public BoolValueObject Trigger { get; private set; }

		[Input(DisplayOrder = 2, IsInput = false)]
		public DoubleValueObject Latitude { get; private set; }

		[Input(DisplayOrder = 2, IsInput = false)]
		public DoubleValueObject Longitude { get; private set; }

		[Input(DisplayOrder = 3, IsInput = false)]
		public DoubleValueObject TwilightAngle { get; private set; }

		[Output(DisplayOrder = 1)]
		public DoubleValueObject Height { get; private set; }

		[Output(DisplayOrder = 2)]
		public DoubleValueObject Azimuth { get; private set; }

		[Output(DisplayOrder = 3)]
		public BoolValueObject IsTwilight { get; private set; }

		public override void Execute()
		{
			// Without all three parameter values no position can be computed, so the outputs keep
			// their previous values.
			if (!Latitude.HasValue || !Longitude.HasValue || !TwilightAngle.HasValue) return;

			// Recalculates when the trigger was set to true or when any parameter changed; a false
			// trigger alone leaves the outputs untouched.
			if (!(Trigger.WasSet && Trigger) && !(Latitude.WasSet || Longitude.WasSet || TwilightAngle.WasSet)) return;

			DateTime now = schedulerService.Now.ToUniversalTime();
			// Zero-based and fractional, so 18:00 UTC on the second day of the year gives 1 + 0.75
			// = 1.75.
			double daysSinceJanuaryFirst = now.DayOfYear - 1 + now.TimeOfDay.TotalHours / 24;
			double latitude = DegreeToRadiansFactor * Latitude;
			double declination = SunDeclination(daysSinceJanuaryFirst);

			// Hours of solar time relative to noon, times 15 degrees per hour, then radians.
			// Example: 12:00 UTC at longitude 15 with a zero time correction gives (12 + 1 - 12) *
			// 15 = 15 degrees.
			double hourAngle = (now.TimeOfDay.TotalHours + Longitude / 15 - 12 + EquationOfTime(now)) * 15 * DegreeToRadiansFactor;

			double sinusLatitude = Math.Sin(latitude);
			double cosinusLatitude = Math.Cos(latitude);
			double sinusDeclination = Math.Sin(declination);
			double cosinusDeclination = Math.Cos(declination);
			double sinusHour = Math.Sin(hourAngle);
			double cosinusHour = Math.Cos(hourAngle);

			double elevationAngle = Math.Asin(sinusLatitude * sinusDeclination + cosinusLatitude * cosinusDeclination * cosinusHour);
			double azimuth = Math.Atan2(cosinusDeclination * sinusHour, sinusLatitude * cosinusDeclination * cosinusHour - cosinusLatitude * sinusDeclination);

			Height.Value = elevationAngle * RadiansToDegreesFactor;
			// Atan2 yields -180..180 degrees, so the offset moves the azimuth into 0..360.
			Azimuth.Value = azimuth * RadiansToDegreesFactor + 180;
			// Degrees compared with degrees; with the default -6.5, an elevation of -7 sets
			// IsTwilight true.
			IsTwilight.Value = Height.Value < TwilightAngle.Value;
		}

		/// <summary>
		/// Closed-form approximation that takes the fractional zero-based day count and returns the
		/// declination in radians.
		/// </summary>
		private static double SunDeclination(double dayOfYear)
		{
			return Math.Asin(-0.3977851 * Math.Cos(0.01720289 * (dayOfYear + 10) + 0.0334 * Math.Sin(0.01720289 * (dayOfYear - 2))));
		}

		private static double EquationOfTime(DateTime time)
		{
			// Fractional days since TimeEpoch, which is UTC like the time passed in; each
			// coefficient below scales with this count divided by 36525.
			double daysSinceTimeEpoch = (time - TimeEpoch).TotalDays;
			double eccentricityEarthOrbit = 0.016709 - 0.000042 * daysSinceTimeEpoch / 36525;
			double obliquityEarth = (23.4393 - 0.013 * daysSinceTimeEpoch / 36525) * DegreeToRadiansFactor;
			double avgLongitudeSun = (282.93807 + 1.7195 * daysSinceTimeEpoch / 36525) * DegreeToRadiansFactor;
			double avgAnomalySun = (280.4656 + 36000.769 * daysSinceTimeEpoch / 36525) * DegreeToRadiansFactor;
			double diffLongitudeAnomaly = avgAnomalySun - avgLongitudeSun;

			double meanLongitudeSun = avgAnomalySun + 2 * eccentricityEarthOrbit * Math.Sin(diffLongitudeAnomaly) + 1 * Math.Pow(eccentricityEarthOrbit, 2) * Math.Sin(2 * diffLongitudeAnomaly);
			double Y = Math.Tan(meanLongitudeSun);
			double Y0 = Math.Cos(obliquityEarth);
			// Math.Atan only returns -π/2..π/2, so the next line adds the multiple of π that puts
			// Y2 in the same half-turn as meanLongitudeSun.
			double Y1 = Math.Atan(Y * Y0);
			double Y2 = Y1 + Math.PI * Math.Round((meanLongitudeSun - Y1) / Math.PI);

			// The angle difference goes from radians to degrees and is divided by 15 degrees per
			// hour, giving a correction in hours that Execute adds to the clock time.
			return (avgAnomalySun - Y2) * RadiansToDegreesFactor / (double) 15;
		}
	}
}
