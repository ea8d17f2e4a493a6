/*
 * Decides whether the sun lies inside a configured azimuth and height window and drives three
 * boolean outputs from that. Execute runs only while Active is true: it recomputes the in-scope
 * flag via IsInScope, reports it directly, passes it to the shading output only when Clearance is
 * true, and keeps a cycle output that latches true while the sun is in scope with clearance and
 * drops once the sun leaves. Outputs are written only when they have no value yet or their value
 * changes. Validate rejects scopes whose start is not below their end.
 */
using LogicModule.Nodes.Helpers;
using LogicModule.ObjectModel;
using LogicModule.ObjectModel.TypeSystem;

namespace LogicModule.Nodes
{
  public class Shading : LogicNodeBase
  {
    /// <summary>
    /// <para>Initializes a new instance of the <see cref="Shading"/> class.</para>
    /// </summary>
    /// <param name="context">Provides access to the framework services and other useful methods and properties for logic node operation. </param>
    public Shading(INodeContext context)
    {
      context.ThrowIfNull("context");

      var typeService = context.GetService<ITypeService>();

      // Each angle input and parameter is limited to -360..360, so azimuths in both a 0..360 and a
      // negative notation fit; IsInScope compares across the two.
      this.SunAzimuthInput = typeService.CreateDouble("DEGREE", "SunAzimuthInput", unit: "°");
      this.SunAzimuthInput.MinValue = -360.0;
      this.SunAzimuthInput.MaxValue = 360.0;

      this.SunHeightInput = typeService.CreateDouble("DEGREE", "SunHeightInput", unit: "°");
      this.SunHeightInput.MinValue = -360.0;
      this.SunHeightInput.MaxValue = 360.0;

      this.ScopeAzimuthStart = typeService.CreateDouble("DEGREE", "ScopeAzimuthStart", unit: "°");
      this.ScopeAzimuthStart.MinValue = -360.0;
      this.ScopeAzimuthStart.MaxValue = 360.0;

      this.ScopeAzimuthEnd = typeService.CreateDouble("DEGREE", "ScopeAzimuthEnd", unit: "°");
      this.ScopeAzimuthEnd.MinValue = -360.0;
      this.ScopeAzimuthEnd.MaxValue = 360.0;

      this.ScopeHeightStart = typeService.CreateDouble("DEGREE", "ScopeHeightStart", unit: "°");
      this.ScopeHeightStart.MinValue = -360.0;
      this.ScopeHeightStart.MaxValue = 360.0;

      this.ScopeHeightEnd = typeService.CreateDouble("DEGREE", "ScopeHeightEnd", unit: "°");
      this.ScopeHeightEnd.MinValue = -360.0;
      this.ScopeHeightEnd.MaxValue = 360.0;

      // Clearance and Active default to true, so a freshly placed node passes the scope state
      // straight to OutputShading; the three outputs start without a value.
      this.Clearance = typeService.CreateBool("BINARY", "Clearance", true);

      this.Active = typeService.CreateBool("BINARY", "Active", true);

      this.OutputInShadingScope = typeService.CreateBool("BINARY", "OutputInShadingScope");

      this.OutputShading = typeService.CreateBool("BINARY", "OutputShading");

      this.OutputShadingCycle = typeService.CreateBool("BINARY", "OutputShadingCycle");
    }

    [Input(IsRequired = true, DisplayOrder = 1)]
    public DoubleValueObject SunHeightInput { get; private set; }

    [Input(IsRequired = true, DisplayOrder = 2)]
    public DoubleValueObject SunAzimuthInput { get; private set; }

    [Parameter(IsRequired = true, DisplayOrder = 3)]
    public DoubleValueObject ScopeHeightStart { get; private set; }

    [Parameter(IsRequired = true, DisplayOrder = 4)]
    public DoubleValueObject ScopeHeightEnd { get; private set; }

    [Parameter(IsRequired = true, DisplayOrder = 5)]
    public DoubleValueObject ScopeAzimuthStart { get; private set; }

    [Parameter(IsRequired = true, DisplayOrder = 6)]
    public DoubleValueObject ScopeAzimuthEnd { get; private set; }

    [Input(IsDefaultShown = false, DisplayOrder = 7)]
    public BoolValueObject Clearance { get; private set; }

    [Input(IsDefaultShown = false, DisplayOrder = 8, IsInput = false)]
    public BoolValueObject Active { get; private set; }

    [Output(DisplayOrder = 1)]
    public BoolValueObject OutputInShadingScope { get; private set; }

    [Output(DisplayOrder = 2)]
    public BoolValueObject OutputShading { get; private set; }

    [Output(DisplayOrder = 3)]
    public BoolValueObject OutputShadingCycle { get; private set; }

    /// <summary>
    /// Executes execution specific activities, such as 'logic computations', of the hosting <see cref="T:LogicModule.ObjectModel.ILogicNode" /> instance.
    /// </summary>
    public override void Execute()
    {
      if (this.Active)
      {
        bool isSunInScope = this.IsInScope();

        // Writes only when the output has no value yet or the state changed, so repeated
        // executions with the same sun position send nothing new.
        if (!this.OutputInShadingScope.HasValue || (this.OutputInShadingScope.Value != isSunInScope))
          this.OutputInShadingScope.Value = isSunInScope;

        // With clearance, OutputShading follows the scope state; without it, OutputShading is
        // forced to false while OutputInShadingScope still reports the real state.
        if (this.Clearance.Value)
        {
          if (!this.OutputShading.HasValue || this.OutputShading.Value != isSunInScope)
          {
            this.OutputShading.Value = isSunInScope;
          }

          // The cycle output is set true on entering the scope; when the sun is outside it is only
          // initialised here, not cleared.
          if (isSunInScope)
          {
            if (!this.OutputShadingCycle.HasValue || !this.OutputShadingCycle.Value)
            {
              this.OutputShadingCycle.Value = true;
            }
          }
          else if (!this.OutputShadingCycle.HasValue)
          {
            this.OutputShadingCycle.Value = false;
          }
        }
        else
        {
          // Clearance revoked while the sun is in scope turns shading off but leaves
          // OutputShadingCycle true until the sun leaves the scope.
          if (!this.OutputShading.HasValue || this.OutputShading.Value)
          {
            this.OutputShading.Value = false;
          }
        }

        // Resets the cycle once the sun is out of scope regardless of Clearance, and gives it an
        // initial false if still unset. Example: clearance true with the sun in scope gives
        // shading and cycle true; clearance then false gives shading false and cycle still true;
        // the sun leaving then gives cycle false.
        if (!this.OutputShadingCycle.HasValue || (!isSunInScope && this.OutputShadingCycle.Value))
        {
          this.OutputShadingCycle.Value = false;
        }
      }
    }

    /// <summary>
    /// A pair is checked only when both ends have values; start equal to end is an error as well,
    /// and the azimuth error is reported before the height error.
    /// </summary>
    public override ValidationResult Validate(string language)
    {
      if (this.ScopeAzimuthStart.HasValue && this.ScopeAzimuthEnd.HasValue)
        if (this.ScopeAzimuthStart.Value >= this.ScopeAzimuthEnd.Value)
        {
          return new ValidationResult { HasError = true, Message = this.Localize(language, "ShadingAzimuthValidationErrorMessage") };
        }

      if (this.ScopeHeightStart.HasValue && this.ScopeHeightEnd.HasValue)
        if (this.ScopeHeightStart.Value >= this.ScopeHeightEnd.Value)
        {
          return new ValidationResult { HasError = true, Message = this.Localize(language, "ShadingHeightValidationErrorMessage") };
        }

      return base.Validate(language);
    }

    /// <summary>
    /// Both ranges are inclusive. Example: a scope azimuth of -20 to 20 with the sun at 350 fails
    /// the direct check, but 350 - 360 = -10 lies inside, so the sun counts as in scope.
    /// </summary>
    private bool IsInScope()
    {
      bool InScopeInDefaultNotation = SunAzimuthInput.Value >= ScopeAzimuthStart && SunAzimuthInput.Value <= ScopeAzimuthEnd &&
                                       SunHeightInput.Value >= ScopeHeightStart && SunHeightInput.Value <= ScopeHeightEnd;

      // Negative azimuths are shifted up by 360 and all others down by 360, e.g. -10 becomes 350,
      // which then matches a scope of 340 to 360.
      double SunAzimuthInOtherNotation = SunAzimuthInput.Value < 0 ? SunAzimuthInput.Value + 360 : SunAzimuthInput.Value - 360;

      bool InScopeInOtherNotation = SunAzimuthInOtherNotation >= ScopeAzimuthStart && SunAzimuthInOtherNotation <= ScopeAzimuthEnd &&
                                       SunHeightInput.Value >= ScopeHeightStart && SunHeightInput.Value <= ScopeHeightEnd;

      return InScopeInDefaultNotation || InScopeInOtherNotation;
    }
  }
}
