/*
 * Maps between EntityType values and lower-case string keys through the System.ComponentModel
 * TypeConverter interface. ConvertFrom lower-cases the incoming string with the supplied culture
 * and looks it up in a fixed switch, returning null when nothing matches. ConvertTo runs a second,
 * hand-kept switch the other way and throws EntityTypeConverterException for a value that has no
 * case. The two switches are separate, so a new EntityType member needs a case in each before it
 * can round-trip. The class holds no state, and each call works only on its arguments.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

using Selsatia.Sollemex.Universal.Exceptions;

namespace Selsatia.Sollemex.Universal.Types
{
    /// <summary>
    /// TypeConverter to convert EntityType enum to string
    /// </summary>
    public class EntityTypeConverter : TypeConverter
    {
        /// <summary>
        /// Can convert string to EntityType
        /// </summary>
        /// <param name="context">context</param>
        /// <param name="sourceType">sourcetype</param>
        /// <returns>true if string else false</returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, System.Type sourceType)
        {
            // Only string is reported as a source type, so ConvertFrom is only advertised for
            // string input; a null sourceType compares unequal and gives false.
            if (sourceType == typeof(string)) return true;

            // Every other source type, including the enum itself, is reported as unsupported.
            return false;
        }

        /// <summary>
        /// Can convert EntityType to string
        /// </summary>
        /// <param name="context">Context.</param>
        /// <param name="destinationType">Destination type.</param>
        /// <returns>True if EntityType</returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, System.Type destinationType)
        {
            // The answer depends only on destinationType being EntityType itself; context is
            // ignored, and ConvertTo below does not read destinationType at all.
            if (destinationType == typeof(EntityType)) return true;

            // Any destination other than EntityType reports false.
            return false;
        }

        /// <summary>
        /// Convert string to EntityType
        /// </summary>
        /// <param name="context">context</param>
        /// <param name="culture">culture</param>
        /// <param name="value">value</param>
        /// <returns>corresponding entitytype</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", Justification = "everything fine with passed parameters")]
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // This is a direct cast, so a non-string value throws InvalidCastException, and a null
            // value passes the cast but then throws NullReferenceException at ToLower.
            var type = (string)value;

            // Input is lower-cased with the supplied culture's rules before matching, which makes
            // the lookup case-insensitive; for example "DeviceDataPoint" becomes "devicedatapoint"
            // and returns EntityType.DeviceDataPoint.
            switch (type.ToLower(culture))
            {
                // Every label in this switch is lower case; a new label containing an upper-case
                // letter could never match, because the input has already been lower-cased.
                case "project":
                    return EntityType.Project;

                case "servicedocument":
                    return EntityType.ServiceDocument;

                case "projectpart":
                    return EntityType.ProjectPart;

                case "device":
                    return EntityType.Device;

                case "channel":
                    return EntityType.Channel;

                case "devicedatapoint":
                    return EntityType.DeviceDataPoint;

                case "knxdatapoint":
                    return EntityType.KnxDataPoint;

                case "client":
                    return EntityType.Client;

                case "object":
                    return EntityType.Object;

                case "company":
                    return EntityType.Company;

                case "typedelement":
                    return EntityType.TypedElement;

                case "image":
                    return EntityType.Image;

                case "contact":
                    return EntityType.Contact;

                case "person":
                    return EntityType.Person;

                case "name":
                    return EntityType.Name;

                case "address":
                    return EntityType.Address;

                case "liability":
                    return EntityType.Liability;

                case "changesevent":
                    return EntityType.ChangesEvent;

                case "changelog":
                    return EntityType.ChangeLog;

                case "undostack":
                    return EntityType.UndoStack;

                case "subscribe":
                    return EntityType.Subscribe;

                case "groupaddress":
                    return EntityType.GroupAddress;

                case "knxgroupaddressinformation":
                    return EntityType.KnxGroupAddressInformation;

                // Both the empty string and "notset" give NotSet; ConvertTo writes NotSet as
                // string.Empty, so the empty string is the form that round-trips.
                case "":
                case "notset":
                    return EntityType.NotSet;
                    
                case "projectscope":
                    return EntityType.ProjectScope;

                // "group" is an alias that also yields UserGroup, but ConvertTo writes
                // "usergroup", so a value read as "group" is written back in the longer form.
                case "group":
                case "usergroup":
                    return EntityType.UserGroup;

                case "user":
                    return EntityType.User;

                case "projectsetting":
                    return EntityType.ProjectSetting;
                
                case "devicetile":
                    return EntityType.DeviceTile;

                case "logicpage":
                    return EntityType.LogicPage;                

                case "logicnode":
                    return EntityType.LogicNode;                

                case "logicconnection":
                    return EntityType.LogicConnection;
                
                case "datapointcontainer":
                    return EntityType.DataPointContainer;

                case "application":
                    return EntityType.Application;

                case "logic":
                    return EntityType.Logic;

                case "filecontainer":
                    return EntityType.FileContainer;

                case "file":
                    return EntityType.File;
                    
                case "commissioningitem":
                    return EntityType.CommissioningItem;

                case "deviceroot":
                    return EntityType.DeviceRoot;
                
                // Only the string key matters for matching, so the member's own capitalisation,
                // GdsKnxDatapoint here, has no effect on the label.
                case "gdsknxdatapoint":
                    return EntityType.GdsKnxDatapoint;
                
                case "internaldatapoint":
                    return EntityType.InternalDataPoint;

                case "sceneset":
                    return EntityType.SceneSet;

                case "timer":
                    return EntityType.Timer;

                case "visueditor":
                    return EntityType.VisuEditor;

                case "channelview":
                    return EntityType.ChannelView;

                case "datapointview":
                    return EntityType.DatapointView;

                case "visufilecontainer":
                    return EntityType.VisuFileContainer;
                
                case "menuelementitem":
                    return EntityType.MenuElementItem;

                case "visuprofile":
                    return EntityType.VisuProfile;
                
                case "alarm":
                    return EntityType.Alarm;

                case "component":
                    return EntityType.Component;

                case "alarmsystemrule":
                    return EntityType.AlarmSystemRule;
                
                case "alarmsystemruletarget":
                    return EntityType.AlarmSystemRuleTarget;

                case "right":
                    return EntityType.Right;
            }

            // Any string without a case ends here and yields null instead of an exception, and
            // nothing is logged, so callers must handle a null result.
            return null;
        }

        /// <summary>
        /// Convert EntityType to string
        /// </summary>
        /// <param name="context">context</param>
        /// <param name="culture">culture</param>
        /// <param name="value">value as EntityType</param>
        /// <param name="destinationType">destination type</param>
        /// <returns>string representation of EntityType</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", Justification = "everything fine with passed parameters")]
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, System.Type destinationType)
        {   
            // This unboxing cast throws NullReferenceException for a null value and
            // InvalidCastException for a boxed object of an unrelated type, before any case is
            // tried.
            var entityType = (EntityType)value;
                // Each case has to produce a string that ConvertFrom maps back to the same member,
                // for example Device to "device" to EntityType.Device. The cases are in a
                // different order from ConvertFrom, so compare the two switches by member name,
                // not by position.
                switch (entityType)
                {
                    case EntityType.Project:
                        return "project";

                    case EntityType.ServiceDocument:
                        return "servicedocument";

                    case EntityType.ProjectPart:
                        return "projectpart";

                    case EntityType.TypedElement:
                        return "typedelement";

                    case EntityType.Device:
                        return "device";

                    case EntityType.Channel:
                        return "channel";

                    case EntityType.DeviceDataPoint:
                        return "devicedatapoint";

                    case EntityType.KnxDataPoint:
                        return "knxdatapoint";

                    case EntityType.Company:
                        return "company";

                    case EntityType.Object:
                        return "object";

                    case EntityType.Client:
                        return "client";

                    case EntityType.Image:
                        return "image";

                    case EntityType.Contact:
                        return "contact";

                    case EntityType.Person:
                        return "person";

                    case EntityType.Name:
                        return "name";

                    case EntityType.Address:
                        return "address";

                    case EntityType.Liability:
                        return "liability";

                    case EntityType.ChangesEvent:
                        return "changesevent";

                    case EntityType.UndoStack:
                        return "undostack";

                    case EntityType.ChangeLog:
                        return "changelog";

                    case EntityType.Subscribe:
                        return "subscribe";

                    case EntityType.GroupAddress:
                        return "groupaddress";

                    case EntityType.KnxGroupAddressInformation:
                        return "knxgroupaddressinformation";

                    case EntityType.ProjectScope:
                        return "projectscope";

                    case EntityType.UserGroup:
                        return "usergroup";
                    
                    case EntityType.User:
                        return "user";

                    case EntityType.ProjectSetting:
                        return "projectsetting";

                    // NotSet is written as an empty string, which ConvertFrom maps back to NotSet
                    // through its "" label.
                    case EntityType.NotSet:
                        return string.Empty;
                    
                    case EntityType.LogicPage:
                        return "logicpage";

                    case EntityType.DeviceTile:
                        return "devicetile";

                    case EntityType.LogicNode:
                        return "logicnode";
                    
                    case EntityType.LogicConnection:
                        return "logicconnection";

                    case EntityType.DataPointContainer:
                        return "datapointcontainer";

                    case EntityType.Application:
                        return "application";

                    case EntityType.Logic:
                        return "logic";

                    case EntityType.FileContainer:
                        return "filecontainer";
                    
                    case EntityType.File:
                        return "file";
                        
                    case EntityType.CommissioningItem:
                        return "commissioningitem";

                    case EntityType.DeviceRoot:
                        return "deviceroot";

                    case EntityType.GdsKnxDatapoint:
                        return "gdsknxdatapoint";
                    
                    case EntityType.InternalDataPoint:
                        return "internaldatapoint";

                    case EntityType.SceneSet:
                        return "sceneset";

                    case EntityType.Timer:
                        return "timer";
                    
                    case EntityType.VisuEditor:
                        return "visueditor";

                    case EntityType.ChannelView:
                        return "channelview";

                    case EntityType.DatapointView:
                        return "datapointview";

                    case EntityType.VisuFileContainer:
                        return "visufilecontainer";
                    
                    case EntityType.MenuElementItem:
                        return "menuelementitem";

                    case EntityType.VisuProfile:
                        return "visuprofile";
                    
                    case EntityType.Alarm:
                        // This is the one mixed-case output in the table; it still parses back to
                        // Alarm because ConvertFrom lower-cases its input before matching.
                        return "Alarm";

                    case EntityType.Component:
                        return "component";

                    case EntityType.AlarmSystemRule:
                        return "alarmsystemrule";

                    case EntityType.AlarmSystemRuleTarget:
                        return "alarmsystemruletarget";

                    case EntityType.Right:
                        return "right";

                    // Reached by any value with no case above, including a value not defined in
                    // the enum. The message formats the value with the enum's own ToString under
                    // the invariant culture.
                    default:
                        throw new EntityTypeConverterException(
                            string.Format(
                                CultureInfo.InvariantCulture,
                                "Unable to convert {0}, to string representation.",
                                (EntityType)value));
                }
            
        }
    }
}
