using System.Collections.Generic;
using LogicModule.Nodes.Helpers;
using LogicModule.ObjectModel;
using LogicModule.ObjectModel.TypeSystem;

namespace LogicModule.Nodes
{
  /// <summary>
  /// Passes input to output only while Enabled is false, which means blocking is on. It can
  /// optionally send a fixed value when Enabled switches to true or false.
  /// </summary>
  public class Blocker : LogicNodeBase
  {
    private readonly ITypeService typeService;
    private readonly IEditorService editorService;
    /// <summary>
    /// Last Enabled state seen by Execute, used to detect edges. It starts true to match the
    /// Enabled default.
    /// </summary>
    private bool isEnabled;

    /// <summary>
    /// <para>Initializes a new instance of the <see cref="Blocker"/> class. </para>
    /// </summary>
    /// <param name="context">Provides access to the framework services and other useful methods and properties for logic node operation. </param>
    public Blocker(INodeContext context)
      : base(context)
    {
      context.ThrowIfNull("context");
      this.editorService = context.GetService<IEditorService>();
      this.typeService = context.GetService<ITypeService>();
      this.isEnabled = true;

      this.Output = this.typeService.CreateAny("ANY", "Output");
      this.Input = this.typeService.CreateAny("ANY", "Input");

      this.Enabled = this.typeService.CreateBool("BINARY", "Enabled", this.isEnabled);

      this.SendOnActivation = this.typeService.CreateBool("BINARY", "SendOnActivation", false);
      this.RefreshSameType();
      // The value port exists only while its option is on. The port list is re-registered after
      // each add or remove so that all present ports share one type.
      this.SendOnActivation.ValueSet += (sender, args) =>
      {
        if ((bool)args.NewValue && !(bool)args.OldValue)
        {
          this.ValueOnActivation = this.typeService.CreateAny("ANY", "ValueOnActivation");
          this.RefreshSameType();
        }
        else if (!(bool)args.NewValue && (bool)args.OldValue)
        {
          this.ValueOnActivation = null;
          this.RefreshSameType();
        }
      };

      this.SendOnDeactivation = this.typeService.CreateBool("BINARY", "SendOnDeactivation", false);
      this.SendOnDeactivation.ValueSet += (sender, args) =>
      {
        if ((bool)args.NewValue && !(bool)args.OldValue)
        {
          this.ValueOnDeactivation = this.typeService.CreateAny("ANY", "ValueOnDeactivation");
          this.RefreshSameType();
        }
        else if (!(bool)args.NewValue && (bool)args.OldValue)
        {
          this.ValueOnDeactivation = null;
          this.RefreshSameType();
        }
      };
    }

    [Input]
    public AnyValueObject Input { get; private set; }

    [Output(IsRequired = true)]
    public AnyValueObject Output { get; private set; }

    [Input(IsDefaultShown = false, IsInput = true)]
    public BoolValueObject Enabled { get; private set; }

    /// <summary>
    /// Gets the send on activation.
    /// </summary>
    /// <value>The send on activation.</value>
    [Parameter(IsDefaultShown = false)]
    public BoolValueObject SendOnActivation { get; private set; }

    /// <summary>
    /// Gets the value on activation.
    /// </summary>
    /// <value>The value on activation.</value>
    [Parameter(IsDefaultShown = false)]
    public AnyValueObject ValueOnActivation { get; private set; }

    /// <summary>
    /// Gets the send on deactivation.
    /// </summary>
    /// <value>The send on deactivation.</value>
    [Parameter(IsDefaultShown = false)]
    public BoolValueObject SendOnDeactivation { get; private set; }

    /// <summary>
    /// Gets the value on deactivation.
    /// </summary>
    /// <value>The value on deactivation.</value>
    [Parameter(IsDefaultShown = false)]
    public AnyValueObject ValueOnDeactivation { get; private set; }

    /// <summary>
    /// Executes execution specific activities, such as 'logic computations', of the hosting <see cref="T:LogicModule.ObjectModel.ILogicNode" /> instance.
    /// </summary>
    public override void Execute()
    {
      if (this.Enabled.WasSet)
      {
        // Sends only on a false-to-true edge of Enabled; setting it again to the same value sends
        // nothing.
        if (this.Enabled.Value && !this.isEnabled && this.SendOnActivation.Value)
        {
          this.Output.Value = this.ValueOnActivation.Value;
        }
        else if (!this.Enabled.Value && this.isEnabled && this.SendOnDeactivation.Value)
        {
          this.Output.Value = this.ValueOnDeactivation.Value;
        }
        this.isEnabled = this.Enabled.Value;
      }
      // Input is forwarded only while Enabled is false. This check runs after the edge handling,
      // so in one cycle a switch value can be overwritten by the input.
      if (this.Input.WasSet && !this.Enabled.Value)
      {
        this.Output.Value = this.Input.Value;
      }
    }

    private void RefreshSameType()
    {
      var sameTypePorts = new List<IValueObject> { this.Output, this.Input };

      if (this.ValueOnActivation != null)
        sameTypePorts.Add(this.ValueOnActivation);

      if (this.ValueOnDeactivation != null)
        sameTypePorts.Add(this.ValueOnDeactivation);

      // Clears first so a removed value port no longer stays tied to the shared type.
      this.editorService.ClearAllSharedTypeRegistration(this);
      this.editorService.RegisterSharedType(this, sameTypePorts.ToArray());
    }
  }
}
