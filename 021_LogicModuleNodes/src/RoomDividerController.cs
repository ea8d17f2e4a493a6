/*
 * Splits a row of rooms into groups joined by open dividers and copies one switch value to the
 * controls of every room in each group. N divider states sit between N+1 rooms, so switches and
 * controls always hold one more entry than the divider list; a shared handler rebuilds all three
 * lists whenever the divider count or the port type is set. Each Execute first partitions the
 * rooms by the divider states, then picks one switch value per group, then writes it to all of
 * that group's controls. Localize resolves names for the numbered ports and falls back to the key
 * itself.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Resources;
using System.Text;
using LogicModule.Nodes.Helpers;
using LogicModule.ObjectModel;
using LogicModule.ObjectModel.TypeSystem;

namespace LogicModule.Nodes
{
  public class RoomDividerController : LogicNodeBase
  {
    /// <summary>
    /// The associated <see cref="ResourceManager"/> for localization.
    /// </summary>
    private readonly ResourceManager resourceManager;
    private readonly ITypeService typeService;

    /// <summary>
    /// <para>Initializes a new instance of the <see cref="RoomDividerController"/> class.</para>
    /// </summary>
    /// <param name="context">Provides access to the framework services and other useful methods and properties for logic node operation. </param>
    public RoomDividerController(INodeContext context)
    {
      context.ThrowIfNull("context");

      this.resourceManager = new ResourceManager(typeof(RoomDividerController).Assembly.GetName().Name, typeof(RoomDividerController).Assembly);

      this.typeService = context.GetService<ITypeService>();

      this.DividerStates = new List<BoolValueObject>();
      this.RoomSwitches = new List<IValueObject>();
      this.RoomControls = new List<IValueObject>();

      string[] allowedTypes = new string[]
        {
          "BINARY",
          "BYTE",
          "NUMBER",
          "PERCENT",
          "STRING"
        };


      // Runs whenever ValueType or NumberOfRoomDividers is set. Divider states are always BINARY,
      // so their list is only resized; switches and controls are cleared first so each entry is
      // recreated with the currently chosen type instead of keeping ports of the previous type.
      EventHandler<ValueChangedEventArgs> valueSetEventHandler = (s, e) =>
      {
        this.DividerStates.UpdateListLength<BoolValueObject>(
          this.NumberOfRoomDividers.Value,
          this.typeService.GetValueObjectCreator("BINARY", "DividerState"));

        this.RoomSwitches.Clear();
        this.RoomControls.Clear();

        // N dividers separate N+1 rooms, e.g. 2 dividers give 3 switches and 3 controls.
        this.RoomSwitches.UpdateListLength<IValueObject>(
         this.NumberOfRoomDividers.Value + 1,
         this.typeService.GetValueObjectCreator(this.ValueType.Value, "RoomSwitch"));

        this.RoomControls.UpdateListLength<IValueObject>(
          this.NumberOfRoomDividers.Value + 1,
          this.typeService.GetValueObjectCreator(this.ValueType.Value, "RoomControl"));
      };

      this.ValueType = this.typeService.CreateEnum("PortType", "PortType", allowedTypes, "BINARY");
      this.ValueType.ValueSet += valueSetEventHandler;

      this.NumberOfRoomDividers = this.typeService.CreateInt("INTEGER", "NumberOfRoomDividers");
      this.NumberOfRoomDividers.ValueSet += valueSetEventHandler;

      // Allows 1 to 19 dividers (2 * 10 - 1), i.e. 2 to 20 rooms; the default of 2 dividers means
      // 3 rooms.
      this.NumberOfRoomDividers.MinValue = 1;
      this.NumberOfRoomDividers.MaxValue = 2 * 10 - 1;
      this.NumberOfRoomDividers.Value = 2;
    }

    /// <summary>
    /// Gets the state of the divider.
    /// </summary>
    [Input(InitOrder = 3, DisplayOrder = 1)]
    public IList<BoolValueObject> DividerStates { get; private set; }

    /// <summary>
    /// Gets the switches.
    /// </summary>
    [Input(InitOrder = 4, DisplayOrder = 2)]
    public IList<IValueObject> RoomSwitches { get; private set; }

    /// <summary>
    /// Gets the type of the value.
    /// </summary>
    [Parameter(IsDefaultShown = false, InitOrder = 1, DisplayOrder = 3)]
    public EnumValueObject ValueType { get; private set; }

    /// <summary>
    /// Gets the number of room dividers.
    /// </summary>
    [Parameter(IsDefaultShown = false, InitOrder = 2, DisplayOrder = 4)]
    public IntValueObject NumberOfRoomDividers { get; private set; }

    /// <summary>
    /// Gets the controls.
    /// </summary>
    /// <value>The controls.</value>
    [Output]
    public IList<IValueObject> RoomControls { get; private set; }

    /// <summary>
    /// Executes execution specific activities, such as 'logic computations', of the hosting <see cref="T:LogicModule.ObjectModel.ILogicNode" /> instance.
    /// </summary>
    public override void Execute()
    {
      IEnumerable<ConnectedRoom> connectedRooms = this.ComputeConnectedRooms();

      // A group with no switch set this cycle yields null and its controls are left untouched, so
      // only groups whose switch was set are driven.
      foreach (ConnectedRoom connectedRoom in connectedRooms)
      {
        object connectedRoomState = this.ComputeConnectedRoomState(connectedRoom);

        if (connectedRoomState != null)
        {
          this.SetRoomControls(connectedRoom, connectedRoomState);
        }
      }
    }

    public override string Localize(string language, string key)
    {
      language.ThrowIfNull("language");
      key.ThrowIfNull("key");

      CultureInfo cultureInfo;
      try
      {
        // An unknown culture name falls back to the invariant culture instead of failing the
        // lookup.
        cultureInfo = CultureInfo.GetCultureInfo(language);
      }
      catch (CultureNotFoundException)
      {
        cultureInfo = CultureInfo.InvariantCulture;
      }

      // Tries the exact resource key first, then the prefixed names of the numbered list ports,
      // and finally returns the key unchanged so a missing resource still yields a label.
      return this.resourceManager.GetString(key, cultureInfo)
             ?? this.resourceManager.LocalizePrefix(cultureInfo, "DividerState", key)
             ?? this.resourceManager.LocalizePrefix(cultureInfo, "RoomSwitch", key)
             ?? this.resourceManager.LocalizePrefix(cultureInfo, "RoomControl", key)
             ?? key;
    }

    /// <summary>
    /// A divider state of true closes that divider and ends the current group, and the last room
    /// always ends the final group. Example with 3 dividers and states false, true, false: index 0
    /// starts a group, index 1 extends and closes it, index 2 starts a new one and index 3 ends it,
    /// giving groups 0..1 and 2..3.
    /// </summary>
    private IEnumerable<ConnectedRoom> ComputeConnectedRooms()
    {
      var result = new List<ConnectedRoom>();
      var currentRoom = default(ConnectedRoom);

      for (int index = 0; index <= this.NumberOfRoomDividers.Value; index++)
      {
        if (currentRoom == null)
        {
          currentRoom = new ConnectedRoom() { First = index, Last = index };
          result.Add(currentRoom);
        }
        else
        {
          currentRoom.Last = index;
        }

        if (index == this.NumberOfRoomDividers.Value || this.DividerStates[index].Value)
        {
          currentRoom = null;
        }
      }

      return result;
    }

    /// <summary>
    /// Scans the group's switches from the lowest index and takes the first one set this cycle with
    /// a non-null value, so when several switches in a group are set at once the lowest-numbered
    /// one wins; returns null if none qualifies.
    /// </summary>
    private object ComputeConnectedRoomState(ConnectedRoom connectedRoom)
    {
      object result = null;

      for (int index = connectedRoom.First; index <= connectedRoom.Last; index++)
      {
        if (this.RoomSwitches[index].WasSet)
        {
          result = this.RoomSwitches[index].Value;
          if (result != null)
            break;
        }
      }

      return result;
    }

    private void SetRoomControls(ConnectedRoom connectedRoom, object value)
    {
      // First and Last are inclusive; every control in the group receives the same value.
      for (int index = connectedRoom.First; index <= connectedRoom.Last; index++)
      {
        this.RoomControls[index].Value = value;
      }
    }

    /// <summary>
    /// Inclusive range of room indices into RoomSwitches and RoomControls that are joined by open
    /// dividers.
    /// </summary>
    internal class ConnectedRoom
    {
      internal int First { get; set; }
      internal int Last { get; set; }
    }
  }
}
