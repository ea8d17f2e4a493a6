/*
 * Splits one date-time input into numeric calendar and clock parts and into four fixed-format date
 * and time strings. Every output is created once in the constructor, and Execute refreshes all of
 * them together. When the input was not set, Execute writes nothing. DayOfWeekExtensions supplies
 * a Monday-first weekday number for the DayOfWeek output.
 */
using System;
using System.Globalization;
using LogicModule.Nodes.Helpers;
using LogicModule.ObjectModel;
using LogicModule.ObjectModel.TypeSystem;

namespace LogicModule.Nodes
{
	public class DateTimeConverter : LogicNodeBase
	{
	    private readonly ITypeService typeService;

	    public DateTimeConverter(INodeContext context)
			: base(context)
		{
			context.ThrowIfNull("context");
			typeService = context.GetService<ITypeService>();

            Input = typeService.CreateDateTime(id: "DATE", name: "Input");
            Day = typeService.CreateDouble(id: "NUMBER", name: "Day");
		    Month = typeService.CreateDouble(id: "NUMBER", name: "Month");
            Year = typeService.CreateDouble(id: "NUMBER", name: "Year");
            Hour = typeService.CreateDouble(id: "NUMBER", name: "Hour");
            Minute = typeService.CreateDouble(id: "NUMBER", name: "Minute");
            Second = typeService.CreateDouble(id: "NUMBER", name: "Second");
            DayOfWeek = typeService.CreateDouble(id: "NUMBER", name: "DayOfWeek");
            DayOfYear = typeService.CreateDouble(id: "NUMBER", name: "DayOfYear");
            LongDate = typeService.CreateString(id: "STRING", name: "LongDate");
            ShortDate = typeService.CreateString(id: "STRING", name: "ShortDate");
            LongTime = typeService.CreateString(id: "STRING", name: "LongTime");
            ShortTime = typeService.CreateString(id: "STRING", name: "ShortTime");
        }

	    [Input(IsRequired = true)]
	    public DateTimeValueObject Input { get; private set; }

        [Output]
        public DoubleValueObject Day { get; private set; }

        [Output]
        public DoubleValueObject Month { get; private set; }

        [Output]
        public DoubleValueObject Year { get; private set; }

        [Output]
        public DoubleValueObject Hour { get; private set; }

        [Output]
        public DoubleValueObject Minute { get; private set; }

        [Output]
        public DoubleValueObject Second { get; private set; }

        [Output]
        public DoubleValueObject DayOfWeek { get; private set; }

        [Output]
        public DoubleValueObject DayOfYear { get; private set; }

        [Output]
        public StringValueObject LongDate { get; private set; }

        [Output]
        public StringValueObject ShortDate { get; private set; }

        [Output]
        public StringValueObject LongTime { get; private set; }

        [Output]
        public StringValueObject ShortTime { get; private set; }

        public override void Execute()
        {
            // Without a set input, nothing is written, so every output keeps the value it held
            // after an earlier run.
            if (Input.WasSet)
            {
                // The components are whole numbers widened into double outputs. Second takes only
                // the whole-second part, so milliseconds are dropped.
                Day.Value = Input.Value.Day;
                Month.Value = Input.Value.Month;
                Year.Value = Input.Value.Year;
                Hour.Value = Input.Value.Hour;
                Minute.Value = Input.Value.Minute;
                Second.Value = Input.Value.Second;
                // This uses the Monday-first mapping below rather than the enum's own values. For
                // example, Sunday yields 6 here, where a plain cast would give 0.
                DayOfWeek.Value = Input.Value.DayOfWeek.ToInt();
                // This is 1-based, ranging from 1 to 365, or 366 in a leap year.
                DayOfYear.Value = Input.Value.DayOfYear;
                // Explicit patterns with the invariant culture keep the text independent of the
                // machine's locale. Day and month are always two digits, and the year has four
                // digits here and two in ShortDate.
                LongDate.Value = Input.Value.ToString("dd.MM.yyyy", CultureInfo.InvariantCulture);
                ShortDate.Value = Input.Value.ToString("dd.MM.yy", CultureInfo.InvariantCulture);
                // HH gives a 24-hour clock, so 14:07:09 yields LongTime "14:07:09" and ShortTime
                // "14:07".
                LongTime.Value = Input.Value.ToString("HH:mm:ss", CultureInfo.InvariantCulture);
                ShortTime.Value = Input.Value.ToString("HH:mm", CultureInfo.InvariantCulture);
            }
        }
    }

    internal static class DayOfWeekExtensions
    {
        /// <summary>
        /// Maps a weekday to 0 through 6, counting from Monday as 0.
        /// </summary>
        internal static int ToInt(this DayOfWeek dayOfWeek)
        {
            switch (dayOfWeek)
            {
                case DayOfWeek.Monday:
                    return 0;
                case DayOfWeek.Tuesday:
                    return 1;
                case DayOfWeek.Wednesday:
                    return 2;
                case DayOfWeek.Thursday:
                    return 3;
                case DayOfWeek.Friday:
                    return 4;
                case DayOfWeek.Saturday:
                    return 5;
                case DayOfWeek.Sunday:
                    return 6;
                // An out-of-range enum value falls through to 0, which is indistinguishable from
                // Monday.
                default:
                    return 0;
            }
        }
    }
}
