using LogicModule.Nodes.Helpers;
using LogicModule.ObjectModel;
using LogicModule.ObjectModel.TypeSystem;

namespace LogicModule.Nodes
{
  /// <summary>
  /// Passes the input on only when it differs from the last output, suppressing repeated equal
  /// values.
  /// </summary>
  public class SendByChange : LogicNodeBase
  {
    private readonly ITypeService typeService;

    /// <summary>
    /// <para>Initializes a new instance of the <see cref="SendByChange"/> class. </para>
    /// </summary>
    /// <param name="context">Provides access to the framework services and other useful methods and properties for logic node operation. </param>
    public SendByChange(INodeContext context)
      : base(context)
    {
      context.ThrowIfNull("context");

      this.typeService = context.GetService<ITypeService>();

      this.Input = this.typeService.CreateAny("ANY", "Input");
      this.Output = this.typeService.CreateAny("ANY", "Output");

      var editorService = context.GetService<IEditorService>();
      // Input and output share one type, so connecting either fixes the type of both.
      editorService.RegisterSharedType(this, this.Input, this.Output);
    }

    /// <summary>
    /// Gets the input.
    /// </summary>
    /// <value>The input.</value>
    [Input]
    public AnyValueObject Input { get; private set; }

    /// <summary>
    /// Gets the output.
    /// </summary>
    /// <value>The output.</value>
    [Output(IsRequired = true)]
    public AnyValueObject Output { get; private set; }


    /// <summary>
    /// Executes execution specific activities, such as 'logic computations', of the hosting <see cref="T:LogicModule.ObjectModel.ILogicNode" /> instance.
    /// </summary>
    public override void Execute()
    {
      // Compares against the current output, not the previous input, so the first value is sent
      // whenever it differs from the output's initial value.
      if (!this.Input.ValueEquals(this.Output.Value))
      {
        this.Output.Value = this.Input.Value;
      }
    }
  }
}
