using System;
using LogicModule.Nodes.Helpers;
using LogicModule.ObjectModel;
using LogicModule.ObjectModel.TypeSystem;

namespace LogicModule.Nodes
{
    /// <summary>
    /// This is the ShadingRollerShutters node.
    /// </summary>
    public class ShadingRollerShutters : Shading
    {
        /// <summary>
        /// Initializes a new instance of the ShadingRollerShutters class.
        /// </summary>
        /// <param name="context"><see cref="INodeContext"/></param>
        public ShadingRollerShutters(INodeContext context)
            : base(context)
        {
            LogicModule.ObjectModel.ITypeService typeService = context.GetService<LogicModule.ObjectModel.ITypeService>();
            this.ParameterStepWidth = typeService.CreateDouble("PERCENT", "ParameterStepWidth", 20d);
            // The step width is limited to 1..50, so the division in Execute never divides by
            // zero.
            this.ParameterStepWidth.MaxValue = 50;
            this.ParameterStepWidth.MinValue = 1d;
            this.OutputShutterPosition = typeService.CreateDouble("PERCENT", "OutputShutterPosition");
        }

        /// <summary>
        /// Gets the ParameterStepWidth.
        /// <see cref="DoubleValueObject"/>Value Range is 1%-50%
        /// Default Value is 20%.
        /// </summary>
        [Parameter(DisplayOrder = 29)]
        public DoubleValueObject ParameterStepWidth { get; private set; }

        /// <summary>
        /// Gets the OutputShutterPosition.
        /// <see cref="DoubleValueObject"/>Default Value is NULL.
        /// </summary>
        [Output(DisplayOrder = 21)]
        public DoubleValueObject OutputShutterPosition { get; private set; }

        /// <summary>
        /// Executes the logic of this node.
        /// </summary>
        public override void Execute()
        {
            if (!this.Active.Value)
            {
                return;
            }

            base.Execute();

            double shutter;
            if (this.OutputShading.HasValue && this.OutputShading.Value)
            {
                // A range with end equal to start makes delta zero, and the division gives
                // Infinity or NaN.
                var delta = this.ScopeHeightEnd.Value - this.ScopeHeightStart.Value;
                // The share of the sun's way from end to start is turned into a percentage,
                // rounded, then snapped to a multiple of the step width. With start 20, end 60,
                // sun 35 and step 20: 25/40*100 = 62.5, which rounds to 62 under .NET's default
                // banker's rounding; 62/20 = 3.1 rounds to 3, giving 60.
                shutter = System.Math.Round(System.Math.Round((this.ScopeHeightEnd.Value - this.SunHeightInput.Value) / delta * 100) / this.ParameterStepWidth.Value) * this.ParameterStepWidth.Value;
            }
            else
            {
                shutter = 0d;
            }

            // The value is snapped already, so any change that isn't within floating-point
            // tolerance is written.
            if (!this.OutputShutterPosition.HasValue || !this.OutputShutterPosition.Value.IsCloseTo(shutter))
            {
                this.OutputShutterPosition.Value = shutter;
            }
        }

        /// <summary>
        /// Validates the node. This method is part of the design-time validation.
        /// </summary>
        /// <param name="language"><see cref="string"/></param>
        /// <returns><see cref="ValidationResult"/></returns>
        public override ValidationResult Validate(string language)
        {
            // The step has to divide 100 evenly, so that the snapped grid reaches both 0 and 100.
            // For example, 25 passes and 30 fails.
            if (this.ParameterStepWidth.HasValue && !(100d % this.ParameterStepWidth.Value).IsCloseTo(0))
            {
                return new ValidationResult { HasError = true, Message = this.Localize(language, "ShadingRollerShuttersDivisableByHundredValidationErrorMessage") };
            }

            return base.Validate(language);
        }
    }
}
