using LogicModule.Nodes.Helpers;
using LogicModule.ObjectModel;
using LogicModule.ObjectModel.TypeSystem;

namespace LogicModule.Nodes
{
    /// <summary>
    /// This is the ShadingBlinds node.
    /// </summary>
    public class ShadingBlinds : Shading
    {
        /// <summary>
        /// Initializes a new instance of the ShadingBlinds class.
        /// </summary>
        /// <param name="context"><see cref="INodeContext"/></param>
        public ShadingBlinds(INodeContext context)
            : base(context)
        {
            LogicModule.ObjectModel.ITypeService typeService = context.GetService<LogicModule.ObjectModel.ITypeService>();
            this.ParameterBladePositionHorizontal = typeService.CreateDouble("PERCENT", "ParamBladePositionHorizontal", 50d);
            this.ParameterBladePositionVertical = typeService.CreateDouble("PERCENT", "ParamBladePositionVertical", 100d);
            this.ParameterBladePositionOffset = typeService.CreateDouble("PERCENT", "ParameterBladePositionOffset", 0d);
            this.ParameterBladeZeroPosition = typeService.CreateDouble("PERCENT", "ParamBladeZeroPosition", 0d);
            this.ParameterStepWidth = typeService.CreateDouble("PERCENT", "ParameterStepWidth", 3d);
            this.InputShadingShutterPosition = typeService.CreateDouble("PERCENT", "InputShadingShutterPosition", 90d);
            this.OutputBladePosition = typeService.CreateDouble("PERCENT", "OutputBladePosition");
            this.OutputShutterPosition = typeService.CreateDouble("PERCENT", "OutputShutterPosition");
        }

        /// <summary>
        /// Gets the ParameterBladePositionHorizontal.
        /// <see cref="DoubleValueObject"/>Value Range is 0%-100%
        /// Default Value is 50%.
        /// </summary>
        [Parameter(DisplayOrder = 25)]
        public DoubleValueObject ParameterBladePositionHorizontal { get; private set; }

        /// <summary>
        /// Gets the ParameterBladePositionVertical.
        /// <see cref="DoubleValueObject"/>Value Range is 0%-100%
        /// Default Value is 100%.
        /// </summary>
        [Parameter(DisplayOrder = 26)]
        public DoubleValueObject ParameterBladePositionVertical { get; private set; }

        /// <summary>
        /// Gets the ParameterBladePositionOffset.
        /// <see cref="DoubleValueObject"/>Value Range is 0%-100%
        /// Default Value is 0%.
        /// </summary>
        [Parameter(DisplayOrder = 27)]
        public DoubleValueObject ParameterBladePositionOffset { get; private set; }

        /// <summary>
        /// Gets the ParameterBladeZeroPosition.
        /// <see cref="DoubleValueObject"/>Value Range is 0%-100%
        /// Default Value is 0%.
        /// </summary>
        [Parameter(DisplayOrder = 28)]
        public DoubleValueObject ParameterBladeZeroPosition { get; private set; }

        /// <summary>
        /// Gets the ParameterStepWidth.
        /// <see cref="DoubleValueObject"/>Value Range is 0%-100%
        /// Default Value is 3%.
        /// </summary>
        [Parameter(DisplayOrder = 29)]
        public DoubleValueObject ParameterStepWidth { get; private set; }

        /// <summary>
        /// Gets the InputShadingShutterPosition.
        /// <see cref="DoubleValueObject"/>Value Range is 0%-100%
        /// Default Value is 90%.
        /// </summary>
        [Input(DisplayOrder = 20, IsDefaultShown = false)]
        public DoubleValueObject InputShadingShutterPosition { get; private set; }

        /// <summary>
        /// Gets the OutputBladePosition.
        /// <see cref="DoubleValueObject"/>Default Value is NULL.
        /// </summary>
        [Output(DisplayOrder = 20)]
        public DoubleValueObject OutputBladePosition { get; private set; }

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
            // An inactive node leaves both outputs as they were, so the motors hold their last
            // position.
            if (!this.Active.Value)
            {
                return;
            }

            // The base run sets OutputShading, which the branch below reads, so it has to come
            // first.
            base.Execute();

            double shadingShutter;
            double shadingBlind;
            if (this.OutputShading.HasValue && this.OutputShading.Value)
            {
                shadingShutter = this.InputShadingShutterPosition;

                // The blade angle is interpolated linearly between the horizontal value at a sun
                // height of 90 and the vertical value at a sun height of 0, then shifted by the
                // offset. With the defaults 50/100/0 and a sun height of 30: (90-30)*(50/90)+50 ≈
                // 83.3.
                shadingBlind = ((90d - this.SunHeightInput.Value) * ((this.ParameterBladePositionVertical.Value - this.ParameterBladePositionHorizontal.Value) / 90d)) + this.ParameterBladePositionHorizontal.Value + this.ParameterBladePositionOffset.Value;

                // The result is clamped into [horizontal, vertical], which also catches sun
                // heights outside 0..90 and a large offset. Validate requires horizontal <
                // vertical, which keeps these bounds ordered.
                if (shadingBlind < this.ParameterBladePositionHorizontal.Value)
                {
                    shadingBlind = this.ParameterBladePositionHorizontal.Value;
                }

                if (shadingBlind > this.ParameterBladePositionVertical.Value)
                {
                    shadingBlind = this.ParameterBladePositionVertical.Value;
                }
            }
            else
            {
                // With no shading, the shutter opens fully and the blade goes to its configured
                // rest angle.
                shadingShutter = 0d;
                shadingBlind = this.ParameterBladeZeroPosition;
            }

            // An output is only written when it differs by at least the step width or has never
            // been set, so small changes don't move the motor. With step 3, a move from 80 to 82
            // is held back and a move from 80 to 83 is written. Each output is compared on its
            // own.
            if (!this.OutputShutterPosition.HasValue || System.Math.Abs(this.OutputShutterPosition.Value - shadingShutter) >= this.ParameterStepWidth.Value)
            {
                this.OutputShutterPosition.Value = shadingShutter;
            }

            if (!this.OutputBladePosition.HasValue || System.Math.Abs(this.OutputBladePosition.Value - shadingBlind) >= this.ParameterStepWidth.Value)
            {
                this.OutputBladePosition.Value = shadingBlind;
            }
        }

        /// <summary>
        /// Validates the node. This method is part of the design-time validation.
        /// </summary>
        /// <param name="language"><see cref="string"/></param>
        /// <returns><see cref="ValidationResult"/></returns>
        public override ValidationResult Validate(string language)
        {
            // This check is skipped when either parameter has no value, and equal values count as
            // an error.
            if (this.ParameterBladePositionHorizontal.HasValue && this.ParameterBladePositionVertical.HasValue && this.ParameterBladePositionHorizontal.Value >= this.ParameterBladePositionVertical.Value)
            {
                return new ValidationResult { HasError = true, Message = this.Localize(language, "ShadingBlindsHorizontalVerticalValidationErrorMessage") };
            }

            return base.Validate(language);
        }
    }
}
