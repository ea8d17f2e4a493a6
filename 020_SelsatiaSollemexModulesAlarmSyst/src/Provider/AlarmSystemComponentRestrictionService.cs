/*
 * Decides whether a component with a given type URN can be added to an alarm system. CanAdd first
 * rebuilds the restritionSlots table from the parser's category limits. It then subtracts the
 * costs of every existing component whose URN has a pool type item and reserves fixed slots for
 * the hub. Finally it subtracts the new type's costs and reports each category that drops below
 * zero. Both steps change the same restritionSlots field, so the rebuild must run before the
 * check.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Interactivity.Converter;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
using Selsatia.Sollemex.Modules.AlarmSystem.Model.Components;
using Selsatia.Sollemex.Modules.AlarmSystem.Parser;
using Selsatia.Sollemex.Modules.AlarmSystem.Properties;
using System.Text;
using System.Linq;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Provider
{
  public class AlarmSystemComponentRestrictionService : IComponentRestrictionService
   {
     private IAlarmSystemComponentPoolParser alarmSystemComponentPoolParser;
     private IDictionary<ComponentCategory, int> restritionSlots = new Dictionary<ComponentCategory, int>();

     public AlarmSystemComponentRestrictionService(IAlarmSystemComponentPoolParser alarmSystemComponentPoolParser)
     {
       this.alarmSystemComponentPoolParser = alarmSystemComponentPoolParser;
     }

     /// <summary>
     /// Rebuilds the slot table from the pool definitions on every call, so earlier calls leave no
     /// trace. An unknown type URN has no pool definition, so it claims no slots and is reported as addable.
     /// </summary>
     public IComponentRestrictionServiceResult CanAdd(string componentTypeUrn, IEnumerable<IComponentModel> componentModels)
     {
       this.CreateRestrictionSlots(componentModels);
       var componentPoolTypeItem = this.GetComponentPoolTypeItemFromTypeUrn(componentTypeUrn);
       // For example: an Inputs limit of 10, existing components using 7, the hub reserving 2 and
       // the new type costing 2 gives 10-7-2-2 = -1, so Inputs is reported.
       var emptyCategorySlots = componentPoolTypeItem != null ? this.CalculateAndGetSlotErorsForComponentCategories(componentPoolTypeItem) : Enumerable.Empty<ComponentCategory>();
       // HasComponentTypeUrnMatched is passed as true in both results, even when no pool type item
       // matched the URN.
       return emptyCategorySlots.Count() ==  0 ? new AlarmSystemComponentRestrictionServiceResult(true, string.Empty, true) :
                                               new AlarmSystemComponentRestrictionServiceResult(true, this.CreateResultString(emptyCategorySlots), false);
     }
     private string CreateResultString(IEnumerable<ComponentCategory> componentCategoriesWithEmptySlots)
     {
       var converter =  new EnumToFriendlyNameConverter();
       var stringBuilder  = new StringBuilder();
       stringBuilder.Append(Resources.AlarmSystemComponentCreateError);
       foreach(var category in componentCategoriesWithEmptySlots)
       { 
         // The separator is added only before the second and later categories, because after the
         // first append the builder holds more than the error prefix. Count() re-enumerates the
         // sequence on each pass.
         if(componentCategoriesWithEmptySlots.Count() > 1 && (!string.IsNullOrEmpty(stringBuilder.ToString().Replace(Resources.AlarmSystemComponentCreateError, string.Empty))))
         {
           stringBuilder.Append(Resources.And);
         }
         // A category that appears in a pool type item but has no category item starts from 0
         // slots, is reported, and then makes First throw InvalidOperationException here.
         var componentPoolItem = this.alarmSystemComponentPoolParser.ComponentCategoryItems.First(c => c.ComponentCategory.Equals(category));
         // The message gives the category's full limit, not what remains: the limit, a space, then
         // the friendly category name.
         stringBuilder.Append(componentPoolItem.RestrictionValue);
         stringBuilder.Append(" ");
         stringBuilder.Append(converter.Convert(category, null, null, null));
       }
       return stringBuilder.ToString();
     }

     private void CreateRestrictionSlots(IEnumerable<IComponentModel> componentModels)
     {
       this.restritionSlots = new Dictionary<ComponentCategory, int>();
       //Fill in all available slots form the defintions
       foreach(var item in this.alarmSystemComponentPoolParser.ComponentCategoryItems)
       {
         // Add throws ArgumentException if two category items share a category.
         this.restritionSlots.Add(item.ComponentCategory, item.RestrictionValue);
       }
       //Substract the slots which are already occupied 
       foreach(var c in componentModels)
       {
         var componentPoolTypeItem = this.GetComponentPoolTypeItemFromTypeUrn(c.TypeUrn);
         if(componentPoolTypeItem != null)
         {
           // This call is made only to subtract the costs; its list of overdrawn categories is
           // ignored, so existing components alone can leave a category below zero.
           this.CalculateAndGetSlotErorsForComponentCategories(componentPoolTypeItem);
         }
       }
       //AlarmHub is added implict but  is mandatory - so remove its static slots
       this.restritionSlots[ComponentCategory.Inputs] = this.restritionSlots[ComponentCategory.Inputs] - 2;
       // Like the Inputs line above, these indexers throw KeyNotFoundException when the parser
       // supplies no item for the category.
       this.restritionSlots[ComponentCategory.Outputs] = this.restritionSlots[ComponentCategory.Outputs] - 2;
       this.restritionSlots[ComponentCategory.Components] = this.restritionSlots[ComponentCategory.Components] - 4;
     }

     private IEnumerable<ComponentCategory> CalculateAndGetSlotErorsForComponentCategories(IComponentPoolTypeItem componentPoolTypeitem)
     {
       IList<ComponentCategory> categoriesWhereSlotsAreNotEnough = new List<ComponentCategory>();
       // Only the categories this type costs are visited, and each cost is subtracted from
       // restritionSlots in place, so the result depends on the table's current state.
       foreach(var k in componentPoolTypeitem.Restritions.Keys)
       {
         var restritionValueForPoolTypeItem = 0;
         componentPoolTypeitem.Restritions.TryGetValue(k, out restritionValueForPoolTypeItem);
         var remainingComponentPlaceCurrentSlot = 0;
         // A category missing from the table counts as 0 remaining, so any positive cost makes it
         // negative and writes it into the table.
         this.restritionSlots.TryGetValue(k, out remainingComponentPlaceCurrentSlot);
         remainingComponentPlaceCurrentSlot = remainingComponentPlaceCurrentSlot - restritionValueForPoolTypeItem;
         this.restritionSlots[k] = remainingComponentPlaceCurrentSlot;
         // Exactly zero remaining is allowed; only values below zero count as not enough.
         if(remainingComponentPlaceCurrentSlot < 0)
         {
           categoriesWhereSlotsAreNotEnough.Add(k);
         }
       }
       return categoriesWhereSlotsAreNotEnough;
     }

     private IComponentPoolTypeItem GetComponentPoolTypeItemFromTypeUrn(string componentTypeUrn)
     {
       // The first pool type item listing the URN wins; null means none matched, and callers then
       // treat the component as costing no slots.
       return this.alarmSystemComponentPoolParser.ComponentTypeItems.FirstOrDefault(c => c.ComponentTypeUrns.Contains(componentTypeUrn));
     }



   }
}
