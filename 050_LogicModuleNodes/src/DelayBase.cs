using System.Collections.Generic;
using LogicModule.Nodes.Helpers;
using LogicModule.ObjectModel;
using LogicModule.ObjectModel.TypeSystem;

namespace LogicModule.Nodes
{
	////<summary>
	//// Base class for the single value timing node family, such as the <see cref="Delay"/> node.
	//// Creates and exposes the common properties for the single value timing nodes.
	////</summary>
	public abstract class DelayBase : LogicNodeBase, IReinitializable
	{
		////<summary>
		//// Initializes a new instance of <see cref="DelayBase"/>.
		////</summary>
		////<param name="context">The context provides access to the logic engine &amp; editor functionality.</param>
		protected DelayBase(INodeContext context) : base(context)
		{
			context.ThrowIfNull("context");

			// Assigning services
			TypeService = context.GetService<ITypeService>();
			SchedulerService = context.GetService<ISchedulerService>();
			EditorService = context.GetService<IEditorService>();

			Active = TypeService.CreateBool("BINARY", "Active", true);

			this.CreateRestartAndReinitializeInputs(TypeService);
		}

		#region Properties
		////<summary>
		//// Gets the status of the Activate input. If true the node is active.
		////</summary>
		[Input(InitOrder = 1, DisplayOrder = 4, IsDefaultShown = false, IsInput = false)]
		public BoolValueObject Active { get; private set; }

		#region Restart & Reinitialize
		// Restart and Reinitialize inputs are created within CreateRestartAndReinitializeInputs() method
		[Input(InitOrder = 2, IsRequired = true, DisplayOrder = 10)]
		public BoolValueObject Restart { get; set; }
		[Input(InitOrder = 2, IsRequired = true, DisplayOrder = 12)]
		public BoolValueObject Reinitialize { get; set; }

		[Parameter(InitOrder = 1, DisplayOrder = 9, IsDefaultShown = false)]
		public EnumValueObject HasRestartInput { get; set; }
		[Parameter(InitOrder = 1, DisplayOrder = 11, IsDefaultShown = false)]
		public EnumValueObject HasReinitializeInput { get; set; }
		#endregion

		#region Activate & Deactivate
		////<summary>
		//// Gets or sets the action performed when the node is deactivated.
		////</summary>
		[Parameter(InitOrder = 2, DisplayOrder = 5, IsDefaultShown = false)]
		public EnumValueObject DeactivateAction { get; set; }

		////<summary>
		//// Gets or sets the value sent when the node is deactivated.
		////</summary>
		////<remarks>
		//// This parameter port type will change depending on the type of the Activate parameter port.
		//// It doesn't have a default value since we do not whish to redundantly type out node logic that we would like to have expect on activate.
		////</remarks>
		[Parameter(InitOrder = 3, DisplayOrder = 6, IsDefaultShown = false)]
		public AnyValueObject DeactivateValue { get; set; }

		////<summary>
		//// Gets or sets whether the activation value is sent when the node is activated.
		////</summary>
		[Parameter(InitOrder = 2, DisplayOrder = 7, IsDefaultShown = false)]
		public BoolValueObject ActivateAction { get; set; }

		////<summary>
		//// Gets or sets the value sent when the node is activated.
		////</summary>
		////<remarks>
		//// This parameter port type will change depending on the type of the Activate parameter port.
		//// It doesn't have a default value since we do not whish to redundantly type out node logic that we would like to have expect on activate.
		////</remarks>
		[Parameter(InitOrder = 3, DisplayOrder = 8, IsDefaultShown = false)]
		public AnyValueObject ActivateValue { get; set; }
		#endregion

		internal ITypeService TypeService { get; private set; }
		protected ISchedulerService SchedulerService { get; private set; }
		protected IEditorService EditorService { get; private set; }

		#endregion

		#region Methods
		////<summary>
		//// Method is defined in the extending class
		////</summary>
		protected abstract void HandleActivation();

		////<summary>
		//// Method is defined in the extending class
		////</summary>
		protected abstract void HandleDeactivation();

		////<summary>
		//// Method is defined in the extending class
		////</summary>
		protected abstract void CancelCurrentDelays();

		////<summary>
		//// Method is defined in the extending class
		////</summary>
		protected abstract void ReinitializeValues();

		////<summary>
		//// Handles the activation, deactivation, reinitialize and restart inputs.
		////</summary>
		//// <returns> Returns whether the calling method should return or not. </returns>
		protected bool HandleBaseTimingInputs()
		{
			// Handle Activation
			if (Active.Value && Active.WasSet)
			{
				// Only handle action if no activation in progress
				if (ActivateAction && !ActivateWasHandled)
				{
					HandleActivation();
					// Set active action handling
					ActivateWasHandled = true;
				}

				// Reset
				DeactivateWasHandled = false;

				return true;
			}

			// Handle Deactivation
			if (!Active.Value)
			{
				// Only the first false after activation runs HandleDeactivation; later false
				// values are absorbed.
				if (Active.WasSet && !DeactivateWasHandled)
				{
					HandleDeactivation();
					DeactivateWasHandled = true;
				}

				// Reset
				ActivateWasHandled = false;

				// Returning true on any false Active keeps an inactive node from handling inputs
				// or scheduling work.
				return true;
			}

			// Handle Reinitialize
			if (Reinitialize != null && Reinitialize.HasValue && Reinitialize.Value && Reinitialize.WasSet)
			{
				// Pending delays are dropped before values are reset, so none fire with data from
				// before the reset.
				CancelCurrentDelays();
				ReinitializeValues();
				return true;
			}

			// Handle Restart
			if (Restart != null && Restart.HasValue && Restart.Value && Restart.WasSet)
			{
				// Restart only cancels pending delays; new delays start with the next input.
				CancelCurrentDelays();
				return true;
			}

			return false;
		}

		protected bool DeactivateWasHandled { get; set; }
		protected bool ActivateWasHandled { get; set; }

		public override void Startup()
		{
			base.Startup();
		}

		/// <summary>
		/// The given ports, plus ActivateValue and DeactivateValue when they exist, are registered
		/// as one shared type, so all of them follow the same data type.
		/// </summary>
		protected void RefreshSameType(params IValueObject[] specificPorts)
		{
			 var registeredSharedPorts = new List<IValueObject>(specificPorts);

			if (ActivateValue != null)
			{
				registeredSharedPorts.Add(ActivateValue);
			}
			if (DeactivateValue != null)
			{
				registeredSharedPorts.Add(DeactivateValue);
			}

			EditorService.ClearAllSharedTypeRegistration(this);
			EditorService.RegisterSharedType(this, registeredSharedPorts.ToArray());
		}
		#endregion
	}
}
