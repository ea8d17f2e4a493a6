/*
 * Builds the XML project file for the visualization client from a tree of menu items.
 * CreateClientProjectXml walks the top-level items and emits menu entries, floors and rooms,
 * device groups and full device definitions. Each device's connect tags are resolved through the
 * datapoint service. Two mutable counters, one for element uids and one for tag ids, plus two
 * dictionaries, are shared by reference through every helper, so the numbering depends on the
 * order of the calls. Trade menus are filled in last, from the map of channel uids gathered while
 * rooms and folders were generated.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Universal.Interfaces;
using Sollemex.VisuModule.Editor.Contracts.Public;
using Sollemex.VisuModule.Editor.Models;
using Sollemex.VisuModule.Editor.Preview;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;

namespace Sollemex.VisuModule.Editor.Operations
{
	public class VisualizationOutputService : IVisualizationOutputService
	{
		/// <summary>
		/// Starting value of the shared uid counter, so the first top-level menu item, its floor
		/// and its device group all get 151.
		/// </summary>
		private const int InitialUId = 151;
		/// <summary>
		/// Written unchanged as the group attribute of every menu item, floor, room and listed
		/// device.
		/// </summary>
		private const string NodeGroupString = "1152921504606846975";
		private readonly IDatapointService datapointService;

		public VisualizationOutputService(IDatapointService datapointService)
		{
			this.datapointService = datapointService;
		}

		/// <summary>
		/// creates a client file based on the tree that is finally build.
		/// </summary>
		public XElement CreateClientProjectXml(MenuItem rootMenuItem)
		{
			// One counter instance is passed by reference to every helper. Each increment anywhere
			// in the recursion shifts the uids of everything generated after it.
			var uid = new Counter(InitialUId);

			var projelement = new XElement("project");
			var menu = new XElement("menu", new XAttribute("bg_img", string.Empty));
			var rooms = new XElement("rooms", new XAttribute("bg_img", string.Empty));

			projelement.Add(menu);
			projelement.Add(rooms);

			// Tag ids start at 1 and grow only when a new datapoint urn is first seen. The map is
			// keyed by urn, so a datapoint shared by several slots or devices gets a single tag.
			var tagId = new Counter(1);
			var tagIdToUrn = new Dictionary<string, int>();

			var menuItems = rootMenuItem.Children.ToList();

			// Maps a channel's association target to the XML device id it received. AddTrades
			// later uses it to point trade entries at devices that already exist.
			var associationIdsToXmlIds = new Dictionary<IIdObject, int>();

			foreach (var menuItem in menuItems)
			{
				// The menu entry is created with the uid the item will own. For buildings that is
				// the floor uid, and for trades and folders it is the device_group id.
				CreateMenu(uid.Value, menuItem, menu);

				// Trades get no elements here, because AddTrades builds them after all channels
				// have ids. Folders list their channels directly, without floors or rooms.
				if (!menuItem.IsTrade && !menuItem.IsFolder)
				{
					CreateBuildingStructure(menuItem, projelement, rooms, uid, tagId, tagIdToUrn, associationIdsToXmlIds);
				}

				if (menuItem.IsFolder)
				{
					CreateFolder(menuItem, projelement, uid, tagId, tagIdToUrn, associationIdsToXmlIds);
				}

				// Advances past the uid used by this item. Example: if the first item's floor is
				// 151 and its rooms and channels take 152 to 154, the counter stands at 154 and
				// moves to 155 for the next top-level item.
				uid.Increment();
			}

			// Runs after the loop so that every channel referenced by a trade already has an entry
			// in associationIdsToXmlIds.
			AddTrades(projelement, menuItems, menu, associationIdsToXmlIds);

			var tagsXml = from keyValue in tagIdToUrn select new XElement("tag", new XAttribute("id", keyValue.Value), new XAttribute("ko", keyValue.Key));
			// Inserted directly after rooms, so the tags element comes before device_groups and
			// devices, which were appended to the project while the loop ran.
			rooms.AddAfterSelf(new XElement("tags", tagsXml));

			projelement.Add(new XElement("uhren"));

			// Fixed trailing sections. The template id matches the template attribute used for
			// dimmer devices.
			projelement.Add(new[]
			{
				new XElement("header", new XElement("temp_in", new XAttribute("tag", "0")), new XElement("temp_out", new XAttribute("tag", "0"))),
				new XElement("mytouches"),
				new XElement("browsers", new XAttribute("timeout", "1800")),
				new XElement("info", new XElement("template", new XAttribute("id", "1-102"), new XAttribute("name", "#1-102_tplname"), new XAttribute("version", "2.1.121219")))
			});

			return projelement;
		}

		/// <summary>
		/// Returns false for every project; the argument is not read.
		/// </summary>
		public bool HasVisualizationContent(IProjectModel project)
		{
			return false;
		}

		/// <summary>
		/// determines wether a project is ready (not) for visualisation or not.
		/// this is the case, when all mandatory channel views have a datapointview resp. a datapoint associated with it
		/// </summary>
		public bool ReadyForVisualization(IProjectModel project)
		{
			// A null project is reported as not ready instead of being passed to the datapoint
			// service.
			if (project == null)
			{
				return false;
			}

			// GetTagForDatapoint throws for a mandatory datapoint that has no association, so
			// callers should get true here before calling CreateClientProjectXml.
			var result = datapointService.AllMandatoryDatapointViewsAreAssociated(project);
			return result;
		}

		/// <summary>
		/// Adds one device_group per trade item to the existing device_groups element. Each trade
		/// child becomes a device with id 0, followed by its grandchildren whose association target
		/// already received a channel uid.
		/// </summary>
		private static void AddTrades(XElement projectNew, IEnumerable<MenuItem> buildingStructure, XElement menu, Dictionary<IIdObject, int> associationIdsToXmlIds)
		{
			var deviceGroups = projectNew.XPathSelectElement("//device_groups");
			if (deviceGroups == null)
			{
				// With no device_groups element, no room or folder produced a channel or empty
				// room, so the trades are skipped entirely.
				return;
			}

			foreach (var trade in buildingStructure.Where(item => item.IsTrade))
			{
				// Finds the type-4 menu entry CreateMenu made for this trade by its visible name.
				// First throws if none matches, and trades with the same name both resolve to the
				// first entry.
				var tradeNode = menu.XPathSelectElements("mnu_item").First(item => item.Attribute("txt1").Value == trade.Name && item.XPathSelectElement("cmd").Attribute("type").Value == "4");
				// Reuses the device_group id that CreateMenu wrote into the menu command, so the
				// menu button opens this group.
				var groupdevice = new XElement("device_group", new XAttribute("id", tradeNode.XPathSelectElement("cmd").Attribute("device_group").Value), new XAttribute("title", trade.Name), new XAttribute("bg_img", string.Empty));

				foreach (var child in trade.Children)
				{
					var devicetrade = new XElement("device",
						new XAttribute("id", "0"),
						new XAttribute("text", child.Name),
						new XAttribute("group", NodeGroupString));
					groupdevice.Add(devicetrade);

					// Jetzt nochmal über die children gehen, wenn welche da sind
					foreach (var grandchild in child.Children)
					{
						// Grandchildren whose target never passed through GenerateChannelViews
						// have no device id and are left out.
						if (!associationIdsToXmlIds.ContainsKey(grandchild.AssociationTargetId))
						{
							continue;
						}

						var tradechildelement = new XElement("device",
							new XAttribute("id", associationIdsToXmlIds[grandchild.AssociationTargetId]),
							new XAttribute("text", grandchild.Name),
							new XAttribute("group", NodeGroupString));
						groupdevice.Add(tradechildelement);
					}
				}

				deviceGroups.Add(groupdevice);
			}
		}

		private void CreateFolder(MenuItem menuItem, XElement projectXml, Counter uid, Counter tagId, Dictionary<string, int> tagIdToUrn, Dictionary<IIdObject, int> associationIdsToXmlIds)
		{
			var channels = menuItem.Children;
			// The folder's current uid serves as its device-group id, which matches the
			// device_group value of its menu entry. Each channel then takes the next uid.
			GenerateChannelViews(projectXml, uid, menuItem.Name, uid.Value, menuItem.Name, tagId, tagIdToUrn, channels, associationIdsToXmlIds);
		}

		/// <summary>
		/// Builds a dimmer device definition. The OnOff, Brightness and Shift datapoints are
		/// connected to their slots, and the template parameters are fixed. The id is the current
		/// uid, which GenerateChannelViews has already advanced.
		/// </summary>
		private XElement GenerateDimmer(string buildingStructure, Counter uid, IList<DatapointView> datapoints, Counter tagId, Dictionary<string, int> tagIdToUrn)
		{
			var dimmerNew = new XElement("device",
				new XAttribute("id", uid.Value),
				new XAttribute("txt", buildingStructure),
				new XAttribute("template", "1-102"),
				GetTagForDatapoint(datapoints, tagId, tagIdToUrn, "dim_s", "OnOff"),
				GetTagForDatapoint(datapoints, tagId, tagIdToUrn, "dim_val", "Brightness"),
				GetTagForDatapoint(datapoints, tagId, tagIdToUrn, "slot_dim", "Shift"),
				new XElement("set", new XAttribute("parameter", "par_mode"), new XAttribute("value", "1")),
				new XElement("set", new XAttribute("parameter", "par_on"), new XAttribute("value", "EIN")),
				new XElement("set", new XAttribute("parameter", "par_off"), new XAttribute("value", "AUS")),
				new XElement("set", new XAttribute("parameter", "par_switch_on"), new XAttribute("value", "tpl_btn_green_bg.xaml")),
				new XElement("set", new XAttribute("parameter", "par_switch_off"), new XAttribute("value", "tpl_btn_red_bg.xaml")),
				new XElement("set", new XAttribute("parameter", "par_unit"), new XAttribute("value", "%")),
				new XElement("set", new XAttribute("parameter", "par_caption"), new XAttribute("value", "Dimmer")),
				new XElement("set", new XAttribute("parameter", "par_skip"), new XAttribute("value", "1")),
				new XElement("set", new XAttribute("parameter", "par_min"), new XAttribute("value", "0")),
				new XElement("set", new XAttribute("parameter", "par_max"), new XAttribute("value", "100")));
			
			return dimmerNew;
		}

		/// <summary>
		/// Builds a blind device definition. Move, Stop, Blind Position and Angle Position are
		/// connected to the short, long, position and slat slots. A datapoint whose association is
		/// missing and not mandatory yields no connect element.
		/// </summary>
		private XElement GenerateBlind(string buildingStructure, Counter uid, IList<DatapointView> datapoints, Counter tagId, Dictionary<string, int> tagIdToUrn)
		{
			var blindNew = new XElement("device",
				new XAttribute("id", uid.Value),
				new XAttribute("txt", buildingStructure),
				new XAttribute("template", "1-123"),
				GetTagForDatapoint(datapoints, tagId, tagIdToUrn, "slot_short", "Move"),
				GetTagForDatapoint(datapoints, tagId, tagIdToUrn, "slot_long", "Stop"),
				GetTagForDatapoint(datapoints, tagId, tagIdToUrn, "slot_position", "Blind Position"),
				GetTagForDatapoint(datapoints, tagId, tagIdToUrn, "slot_position_lamelle", "Angle Position"),
				new XElement("set", new XAttribute("parameter", "par_caption"), new XAttribute("value", "#1-123_PopupCaption")),
				new XElement("set", new XAttribute("parameter", "par_show_wind"), new XAttribute("value", "false")),
				new XElement("set", new XAttribute("parameter", "par_show_rain"), new XAttribute("value", "false")),
				new XElement("set", new XAttribute("parameter", "par_show_ice"), new XAttribute("value", "false")),
				new XElement("set", new XAttribute("parameter", "par_show_hand"), new XAttribute("value", "false")),
				new XElement("set", new XAttribute("parameter", "par_skip"), new XAttribute("value", "1")),
				new XElement("set", new XAttribute("parameter", "par_min"), new XAttribute("value", "0")),
				new XElement("set", new XAttribute("parameter", "par_max"), new XAttribute("value", "100")),
				new XElement("set", new XAttribute("parameter", "par_skip_lamelle"), new XAttribute("value", "1")),
				new XElement("set", new XAttribute("parameter", "par_min_lamelle"), new XAttribute("value", "0")),
				new XElement("set", new XAttribute("parameter", "par_max_lamelle"), new XAttribute("value", "100")));
			
			return blindNew;
		}

		/// <summary>
		/// Builds a room-temperature device. Both setpoint slots are connected to the same Setpoint
		/// datapoint, so they share one tag id. The preset values are fixed.
		/// </summary>
		private XElement GenerateRoomTemperature(string buildingStructure, Counter uid, ICollection<DatapointView> datapoints, Counter tagId, Dictionary<string, int> tagIdToUrn)
		{
			var roomTemperatureNew = new XElement("device",
				new XAttribute("id", uid.Value),
				new XAttribute("txt", buildingStructure),
				new XAttribute("template", "1-122"),
				GetTagForDatapoint(datapoints, tagId, tagIdToUrn, "slot_targetvalue", "Setpoint"),
				GetTagForDatapoint(datapoints, tagId, tagIdToUrn, "slot_temp_target", "Setpoint"),
				GetTagForDatapoint(datapoints, tagId, tagIdToUrn, "slot_temp_actual", "Current"),
				new XElement("set", new XAttribute("parameter", "par_preset_mode"), new XAttribute("value", "true")),
				new XElement("set", new XAttribute("parameter", "par_comfort_value"), new XAttribute("value", "21")),
				new XElement("set", new XAttribute("parameter", "par_standby_value"), new XAttribute("value", "19")),
				new XElement("set", new XAttribute("parameter", "par_night_value"), new XAttribute("value", "17")),
				new XElement("set", new XAttribute("parameter", "par_antifreeze_value"), new XAttribute("value", "7")),
				new XElement("set", new XAttribute("parameter", "par_use_temp_actual"), new XAttribute("value", "true")),
				new XElement("set", new XAttribute("parameter", "par_skip"), new XAttribute("value", "1")),
				new XElement("set", new XAttribute("parameter", "par_min"), new XAttribute("value", "-671088")),
				new XElement("set", new XAttribute("parameter", "par_max"), new XAttribute("value", "670760")));
			
			return roomTemperatureNew;
		}

		/// <summary>
		/// Builds a shutter device from the StepUpDown, UpDown and Position datapoints with fixed
		/// display parameters.
		/// </summary>
		private XElement GenerateShutter(string buildingStructure, Counter uid, ICollection<DatapointView> datapoints, Counter tagId, Dictionary<string, int> tagIdToUrn)
		{
			var shutterNew = new XElement("device",
				new XAttribute("id", uid.Value),
				new XAttribute("txt", buildingStructure),
				new XAttribute("template", "1-107_1"),
				GetTagForDatapoint(datapoints, tagId, tagIdToUrn, "slot_short", "StepUpDown"),
				GetTagForDatapoint(datapoints, tagId, tagIdToUrn, "slot_long", "UpDown"),
				GetTagForDatapoint(datapoints, tagId, tagIdToUrn, "slot_position", "Position"),
				new XElement("set", new XAttribute("parameter", "par_type"), new XAttribute("value", "1")),
				new XElement("set", new XAttribute("parameter", "par_position_rm"), new XAttribute("value", "true")),
				new XElement("set", new XAttribute("parameter", "par_caption"), new XAttribute("value", "Hanging level position")),
				new XElement("set", new XAttribute("parameter", "par_show_wind"), new XAttribute("value", "false")),
				new XElement("set", new XAttribute("parameter", "par_show_rain"), new XAttribute("value", "false")),
				new XElement("set", new XAttribute("parameter", "par_show_ice"), new XAttribute("value", "false")),
				new XElement("set", new XAttribute("parameter", "par_show_hand"), new XAttribute("value", "false")),
				new XElement("set", new XAttribute("parameter", "par_skip"), new XAttribute("value", "1")),
				new XElement("set", new XAttribute("parameter", "par_min"), new XAttribute("value", "0")),
				new XElement("set", new XAttribute("parameter", "par_max"), new XAttribute("value", "100")));
			
			return shutterNew;
		}

		/// <summary>
		/// Builds a switch device. The command slot and the feedback slot are both connected to the
		/// OnOff datapoint and therefore get the same tag id.
		/// </summary>
		private XElement GenerateSwitch(string buildingStructure, Counter uid, ICollection<DatapointView> datapoints, Counter tagId, Dictionary<string, int> tagIdToUrn)
		{
			var switchNew = new XElement("device",
				new XAttribute("id", uid.Value),
				new XAttribute("txt", buildingStructure),
				new XAttribute("template", "1-101_1"),
				GetTagForDatapoint(datapoints, tagId, tagIdToUrn, "switch", "OnOff"),
				GetTagForDatapoint(datapoints, tagId, tagIdToUrn, "switch_rm", "OnOff"),
				new XElement("set", new XAttribute("parameter", "par_on"), new XAttribute("value", "EIN")),
				new XElement("set", new XAttribute("parameter", "par_off"), new XAttribute("value", "AUS")),
				new XElement("set", new XAttribute("parameter", "par_switch_on"), new XAttribute("value", "tpl_btn_green_bg.xaml")),
				new XElement("set", new XAttribute("parameter", "par_switch_off"), new XAttribute("value", "tpl_btn_red_bg.xaml")),
				new XElement("set", new XAttribute("parameter", "par_state_on"), new XAttribute("value", "tpl_ico_state_on.xaml")),
				new XElement("set", new XAttribute("parameter", "par_state_off"), new XAttribute("value", "tpl_ico_state_off.xaml")),
				new XElement("set", new XAttribute("parameter", "par_state"), new XAttribute("value", string.Empty)),
				new XElement("set", new XAttribute("parameter", "par_led1_on"), new XAttribute("value", string.Empty)),
				new XElement("set", new XAttribute("parameter", "par_led1_off"), new XAttribute("value", string.Empty)),
				new XElement("set", new XAttribute("parameter", "par_led2_on"), new XAttribute("value", string.Empty)),
				new XElement("set", new XAttribute("parameter", "par_led2_off"), new XAttribute("value", string.Empty)),
				new XElement("set", new XAttribute("parameter", "par_state_mode"), new XAttribute("value", "1")));
			
			return switchNew;
		}

		/// <summary>
		/// Presence channels are written with the same switch template, slots and parameters as
		/// GenerateSwitch.
		/// </summary>
		private XElement GeneratePresence(string buildingStructure, Counter uid, ICollection<DatapointView> datapoints, Counter tagId, Dictionary<string, int> tagIdToUrn)
		{
			var presenceNew = new XElement("device",
				new XAttribute("id", uid.Value),
				new XAttribute("txt", buildingStructure),
				new XAttribute("template", "1-101_1"),
				GetTagForDatapoint(datapoints, tagId, tagIdToUrn, "switch", "OnOff"),
				GetTagForDatapoint(datapoints, tagId, tagIdToUrn, "switch_rm", "OnOff"),
				new XElement("set", new XAttribute("parameter", "par_on"), new XAttribute("value", "EIN")),
				new XElement("set", new XAttribute("parameter", "par_off"), new XAttribute("value", "AUS")),
				new XElement("set", new XAttribute("parameter", "par_switch_on"), new XAttribute("value", "tpl_btn_green_bg.xaml")),
				new XElement("set", new XAttribute("parameter", "par_switch_off"), new XAttribute("value", "tpl_btn_red_bg.xaml")),
				new XElement("set", new XAttribute("parameter", "par_state_on"), new XAttribute("value", "tpl_ico_state_on.xaml")),
				new XElement("set", new XAttribute("parameter", "par_state_off"), new XAttribute("value", "tpl_ico_state_off.xaml")),
				new XElement("set", new XAttribute("parameter", "par_state"), new XAttribute("value", string.Empty)),
				new XElement("set", new XAttribute("parameter", "par_led1_on"), new XAttribute("value", string.Empty)),
				new XElement("set", new XAttribute("parameter", "par_led1_off"), new XAttribute("value", string.Empty)),
				new XElement("set", new XAttribute("parameter", "par_led2_on"), new XAttribute("value", string.Empty)),
				new XElement("set", new XAttribute("parameter", "par_led2_off"), new XAttribute("value", string.Empty)),
				new XElement("set", new XAttribute("parameter", "par_state_mode"), new XAttribute("value", "1")));
			
			return presenceNew;
		}

		/// <summary>
		/// Central-off channels are also written with the switch template, slots and parameters.
		/// </summary>
		private XElement GenerateCentralOff(string buildingStructure, Counter uid, ICollection<DatapointView> datapoints, Counter tagId, Dictionary<string, int> tagIdToUrn)
		{
			var presenceNew = new XElement("device",
				new XAttribute("id", uid.Value),
				new XAttribute("txt", buildingStructure),
				new XAttribute("template", "1-101_1"),
				GetTagForDatapoint(datapoints, tagId, tagIdToUrn, "switch", "OnOff"),
				GetTagForDatapoint(datapoints, tagId, tagIdToUrn, "switch_rm", "OnOff"),
				new XElement("set", new XAttribute("parameter", "par_on"), new XAttribute("value", "EIN")),
				new XElement("set", new XAttribute("parameter", "par_off"), new XAttribute("value", "AUS")),
				new XElement("set", new XAttribute("parameter", "par_switch_on"), new XAttribute("value", "tpl_btn_green_bg.xaml")),
				new XElement("set", new XAttribute("parameter", "par_switch_off"), new XAttribute("value", "tpl_btn_red_bg.xaml")),
				new XElement("set", new XAttribute("parameter", "par_state_on"), new XAttribute("value", "tpl_ico_state_on.xaml")),
				new XElement("set", new XAttribute("parameter", "par_state_off"), new XAttribute("value", "tpl_ico_state_off.xaml")),
				new XElement("set", new XAttribute("parameter", "par_state"), new XAttribute("value", string.Empty)),
				new XElement("set", new XAttribute("parameter", "par_led1_on"), new XAttribute("value", string.Empty)),
				new XElement("set", new XAttribute("parameter", "par_led1_off"), new XAttribute("value", string.Empty)),
				new XElement("set", new XAttribute("parameter", "par_led2_on"), new XAttribute("value", string.Empty)),
				new XElement("set", new XAttribute("parameter", "par_led2_off"), new XAttribute("value", string.Empty)),
				new XElement("set", new XAttribute("parameter", "par_state_mode"), new XAttribute("value", "1")));
			
			return presenceNew;
		}

		/// <summary>
		/// Returns the connect element for one template slot, or null when an optional datapoint is
		/// unassociated. XElement ignores null content, so the slot is simply omitted.
		/// </summary>
		private XElement GetTagForDatapoint(IEnumerable<DatapointView> datapoints, Counter tagId, Dictionary<string, int> tagIdToUrn, string slot, string datapointName)
		{
			// First throws if the channel has no datapoint view with this name, so every name a
			// template asks for must exist on the channel.
			var datapoint = datapoints.First(dp => dp.DataPointName == datapointName);

			var datapointModel = datapointService.GetAssociatedDatapoint(datapoint);

			if (datapointModel == null)
			{
				if (datapoint.Mandatory)
				{
					// A mandatory datapoint without an association aborts the whole export.
					throw new ArgumentException(string.Format("datapoint {0} is not associated. Call 'ready for visualization' before trying to visualize", datapoint.DataPointName));
				}

				return null;
			}

			// get the urn out of the association
			var id = tagId.Value;
			var urn = datapointService.GetUrnOfDatapoint(datapointModel);
			// The same urn always maps to the id it got first. Example: switch asks for OnOff as
			// tag 1; switch_rm finds the urn already present and also receives 1, without
			// advancing the counter.
			if (tagIdToUrn.ContainsKey(urn))
			{
				id = tagIdToUrn[urn];
			}
			else
			{
				// Only a new urn consumes a tag id and advances the counter to the next free id.
				tagIdToUrn.Add(urn, id);
				tagId.Increment();
			}

			return new XElement("connect", new XAttribute("slot", slot), new XAttribute("tag", id));
		}

		/// <summary>
		/// Appends one menu button. Building items use command type 1 with a floor reference, and
		/// trades and folders use type 4 with a device_group reference. Both carry the same counter
		/// value.
		/// </summary>
		private void CreateMenu(int counter, MenuItem menuItem, XElement menu)
		{
			XElement mnu_item;

			if (!menuItem.IsTrade && !menuItem.IsFolder)
			{
				mnu_item = new XElement(
					"mnu_item",
					new XAttribute("txt1", menuItem.Name),
					new XAttribute("txt2", string.Empty),
					new XAttribute("ico", "5-100_mnu_btn_ico_aussen.xaml"),
					new XAttribute("group", NodeGroupString),
					new XAttribute("visibleiniphone", "1"),
					new XElement(
					"cmd",
					new XAttribute("type", "1"),
					new XAttribute("hierarchic", "true"),
					new XAttribute("floor", counter.ToString(CultureInfo.InvariantCulture))));
			}
			else
			{
				// The icon comes from the item type, which throws for any type without an icon.
				// Trades and folders must therefore have one of the listed types.
				mnu_item = new XElement(
					"mnu_item",
					new XAttribute("txt1", menuItem.Name),
					new XAttribute("txt2", string.Empty),
					new XAttribute("ico", IconNameForMenuItemType(menuItem.MenuItemType)),
					new XAttribute("group", NodeGroupString),
					new XAttribute("visibleiniphone", "1"),
					new XElement(
					"cmd",
					new XAttribute("type", "4"),
					new XAttribute("device_group", counter)));
			}

			menu.Add(mnu_item);
		}

		/// <summary>
		/// Writes the top-level floor with the item's current uid as uid and id and parent 0. It
		/// then recurses into its building parts, which take the following uids.
		/// </summary>
		private void CreateBuildingStructure(MenuItem menuItem, XElement projelement, XElement rooms, Counter uid, Counter tagId, Dictionary<string, int> tagIdToUrn, IDictionary<IIdObject, int> associationIdToXmlId)
		{
			var group_name = menuItem.Name;

			XElement floor = new XElement(
				"floor",
				new XAttribute("uid", uid.Value),
				new XAttribute("parent", "0"),
				new XAttribute("txt", group_name),
				new XAttribute("group", NodeGroupString),
				new XAttribute("id", uid.Value),
				menuItem.Children.Any() ? new XAttribute("device_group", uid.Value) : null,
				new XAttribute("visible", "True"));

			// The floor is added before recursion, so sub-items can be placed under the same rooms
			// element.
			rooms.Add(floor);

			// And these in turn
			GenerateBuildingPartSubItems(
				menuItem,
				rooms,
				projelement,
				uid,
				uid.Value,
				"Building Structure",
				tagId,
				tagIdToUrn,
				associationIdToXmlId);
		}

		/// <summary>
		/// Chooses the device template by the channel's urn. The datapoint views are loaded once
		/// and passed to whichever generator matches.
		/// </summary>
		private XElement GenerateChannel(string buildingStructure, Counter uid, ChannelView channel, Counter tagId, Dictionary<string, int> tagIdToUrn)
		{
			var datapoints = datapointService.GetDatapointViews(channel).ToList();

			switch (channel.Urn)
			{
				case "de.selsatia.schema.channels.Switch":
					// Switch and Light channels share the switch template.
					return GenerateSwitch(buildingStructure, uid, datapoints, tagId, tagIdToUrn);

				case "de.selsatia.schema.channels.Light":
					return GenerateSwitch(buildingStructure, uid, datapoints, tagId, tagIdToUrn);

				case "de.selsatia.schema.channels.Dimmer":
					return GenerateDimmer(buildingStructure, uid, datapoints, tagId, tagIdToUrn);

				case "de.selsatia.schema.channels.Blind":
					return GenerateBlind(buildingStructure, uid, datapoints, tagId, tagIdToUrn);

				case "de.selsatia.schema.channels.Shutter":
					return GenerateShutter(buildingStructure, uid, datapoints, tagId, tagIdToUrn);

				case "de.selsatia.schema.channels.RoomTemperature":
					return GenerateRoomTemperature(buildingStructure, uid, datapoints, tagId, tagIdToUrn);

				case "de.selsatia.schema.channels.Presence":
					return GeneratePresence(buildingStructure, uid, datapoints, tagId, tagIdToUrn);

				case "de.selsatia.schema.channels.CentralOff":
					return GenerateCentralOff(buildingStructure, uid, datapoints, tagId, tagIdToUrn);

				default:
					// Any other channel urn stops the export with an ArgumentException.
					throw new ArgumentException(string.Format("{0} is a channel that is not supported in the visualization", channel));
			}
		}

		/// <summary>
		/// Recursively emits the floors and rooms below a menu item. Each part is placed flat under
		/// the same rooms element, and the hierarchy is kept only in the parent attribute. Each
		/// part's channels are emitted with it.
		/// </summary>
		private void GenerateBuildingPartSubItems(MenuItem menuItem, XElement subelement, XElement element, Counter uid, int parentId, string buildingStructure, Counter tagId, Dictionary<string, int> tagIdToUrn, IDictionary<IIdObject, int> associationIdToXmlId, int level = -1)
		{
			level++;
			// Only building parts and rooms are recursed into. Channel children are handled per
			// part below, and other kinds are ignored here.
			var childrenThatAreBuidlingParts = menuItem.Children.Where(child => child.IsBuildingPartOrRoom).ToList();
			if (!childrenThatAreBuidlingParts.Any())
			{
				return;
			}

			// Ordering by Index fixes the uid order. Example: with the counter at 151, a room gets
			// 152, its two channels 153 and 154, and the next sibling 155.
			foreach (var item in childrenThatAreBuidlingParts.OrderBy(item => item.Index))
			{
				var name_str1 = item.Name;
				// Accumulated backslash-separated path, used as the txt of each device generated
				// beneath this part.
				var itemStructure = buildingStructure + "\\" + name_str1;
				var type_str = item.MenuItemType == MenuItemTypes.Floor ? "floor" : "room";
				// Incremented before use, so the part takes the next free uid. id_int keeps that
				// value because GenerateChannelViews advances the counter further.
				uid.Increment();
				int id_int = uid.Value;

				// Generate building part
				var floor = new XElement(
					type_str,
					new XAttribute("uid", uid.Value),
					new XAttribute("parent", parentId.ToString(CultureInfo.InvariantCulture)),
					new XAttribute("txt", name_str1),
					new XAttribute("group", NodeGroupString),
					new XAttribute("id", uid.Value),
					item.Children.Any() || item.MenuItemType == MenuItemTypes.Room ? new XAttribute("device_group", uid.Value) : null,
					new XAttribute("visible", "True"));

				// Building Part Channels
				List<MenuItem> channelItems = item.Children.Where(x => x.IsChannel).ToList();

				// Channels are grouped under a device_group whose id is this part's uid. That
				// group id equals the device_group attribute written on the part.
				GenerateChannelViews(element, uid, itemStructure, id_int, name_str1, tagId, tagIdToUrn, channelItems, associationIdToXmlId);

				// HAVE TO CREATE DEVICE_GROUPS STARTING FROM PROJECT.XML ELEMENT
				if (!item.Children.Any() && item.MenuItemType == MenuItemTypes.Room)
				{
					// A childless room still gets an empty device group, since its element always
					// carries a device_group attribute.
					var device_groups_1 = GetOrCreateDeviceGroups(element);
					GetOrCreateDeviceGroup(device_groups_1, id_int, name_str1);
				}

				// Added before recursing so that floor.Parent is set. The recursion passes that
				// parent, which is the same rooms element.
				subelement.Add(floor);

				GenerateBuildingPartSubItems(
					item,
					floor.Parent,
					element,
					uid,
					id_int,
					itemStructure,
					tagId,
					tagIdToUrn,
					associationIdToXmlId,
					level);
			}
		}

		/// <summary>
		/// For each channel, gives it a new uid and lists a short device entry in the room's device
		/// group. A full device definition with the same id is appended to devices.
		/// </summary>
		private void GenerateChannelViews(XElement projElement, Counter uid, string buildingStructure, int roomId, string roomName, Counter tagId, Dictionary<string, int> tagIdToUrn, IEnumerable<MenuItem> channelItems, IDictionary<IIdObject, int> associationIdToXmlId)
		{
			foreach (var menuItem in channelItems)
			{
				uid.Increment();

				// The device is read from uid.Value after the increment, and GenerateChannel reads
				// the same value, so the group entry and the definition agree.
				var deviceNew = new XElement("device",
					new XAttribute("id", uid.Value),
					new XAttribute("text", menuItem.Name),
					new XAttribute("group", NodeGroupString),
					new XAttribute("visibleiniphone", "1"));
				
				// The container elements are created on first use, so they appear in the project
				// only if some channel or room needs them.
				var devGroups = GetOrCreateDeviceGroups(projElement);
				var devGroup = GetOrCreateDeviceGroup(devGroups, roomId, roomName);
				devGroup.Add(deviceNew);

				var devices = GetOrCreateElement(projElement, "devices");

				// The cast throws if the association target is not a ChannelView.
				var model = (ChannelView)datapointService.GetModelById(menuItem.AssociationTargetId);

				// When the same target appears more than once, the first uid is kept for trade
				// references.
				if (!associationIdToXmlId.ContainsKey(menuItem.AssociationTargetId))
				{
					associationIdToXmlId.Add(menuItem.AssociationTargetId, uid.Value);
				}

				var xmlNode = GenerateChannel(buildingStructure, uid, model, tagId, tagIdToUrn);
				devices.Add(xmlNode);
			}
		}

		private XElement GetOrCreateDeviceGroups(XElement projElement)
		{
			return GetOrCreateElement(projElement, "device_groups");
		}

		/// <summary>
		/// Finds a device group by comparing its id attribute with the invariant-culture text of
		/// roomId, or appends a new one titled with roomName. Repeated calls for one room therefore
		/// share one group.
		/// </summary>
		private XElement GetOrCreateDeviceGroup(XElement devGroups, int roomId, string roomName)
		{
			var newDevGroup = devGroups.Elements("device_group")
				.FirstOrDefault(x => x.Attribute("id").Value == roomId.ToString(CultureInfo.InvariantCulture));

			if (newDevGroup == null)
			{
				newDevGroup = new XElement("device_group", new XAttribute("id", roomId), new XAttribute("title", roomName), new XAttribute("bg_img", string.Empty));
				devGroups.Add(newDevGroup);
			}

			return newDevGroup;
		}

		/// <summary>
		/// Returns the first direct child with this name, or appends an empty one to projElement
		/// and returns it.
		/// </summary>
		private XElement GetOrCreateElement(XElement projElement, string elementName)
		{
			var devGroups = projElement.Element(elementName);
			if (devGroups == null)
			{
				devGroups = new XElement(elementName);
				projElement.Add(devGroups);
			}

			return devGroups;
		}

		/// <summary>
		/// Maps the four supported menu item types to icon file names. Any other type throws, which
		/// aborts CreateMenu.
		/// </summary>
		private string IconNameForMenuItemType(MenuItemTypes menuItemType)
		{
			switch (menuItemType)
			{
				case MenuItemTypes.Light:
					return "mnu_btn_ico_licht.xaml";
				case MenuItemTypes.BladeControl:
					return "mnu_btn_ico_jalousie.xaml";
				case MenuItemTypes.HeatingMainMenu:
					return "mnu_btn_ico_heizung.xaml";
				case MenuItemTypes.OutdoorTemperature:
					return "5-100_mnu_btn_ico_aussen.xaml";
				default:
					throw new ArgumentException(string.Format("there is no icon for mmenu item type {0}", menuItemType));
			}
		}

		/// <summary>
		/// Mutable integer holder shared by reference across the recursive helpers. Value reads the
		/// current number without changing it, and only Increment advances it.
		/// </summary>
		private class Counter
		{
			private int initial;

			public Counter(int initial)
			{
				this.initial = initial;
			}

			public int Value
			{
				get
				{
					return initial;
				}
			}

			public void Increment()
			{
				initial++;
			}
		}
	}
}
