// The host's part: loads the plug-in as BepInEx does, loads the stand-in game, and plays a short session.
using System;
using System.Linq;
using Peltelix.HelperFarmer;
using UnityEngine;
using UnityEngine.Localization.Settings;

// Waits for the table load to finish and returns the entry's text; a key with no entry in an
// existing table comes back as itself, so an unmatched key prints as the key.
static string Text(string table, string key) => LocalizationSettings.StringDatabase.GetTableAsync(table).WaitForCompletion().GetEntry(key)?.Value ?? key;

GameContent.LoadTables();
// The new object is active, so adding the component runs its Awake, if it defines one, before the
// next line runs.
new GameObject("BepInEx_Manager").AddComponent<Plugin>();
// LoadTables adds no Helper Farmer keys, so these lines show what the tables hold for them once
// the plug-in has started; an absent key prints as itself.
foreach (var key in new[] { "ItemDataNameHelperFarmerHouse", "ItemDataDescrHelperFarmerHouse" })
  Console.WriteLine($"ItemData table: {key} = \"{Text("ItemData", key)}\"");
Console.WriteLine($"Interactive table: InteractiveNameHelperFarmer = \"{Text("Interactive", "InteractiveNameHelperFarmer")}\"");

// Builds the prefabs under the inactive Assets object and spawns the managers, which re-create the
// saved house of item 8765 at (-6, 0, 0).
GameContent.Load();
// The ushort cast selects the out overload; for an id absent from the hub it returns false and
// leaves shopItem null.
ItemManager.Instance.GetItemData((ushort)8765, out var shopItem);
Console.WriteLine($"Shop item {shopItem.id}: \"{Text("ItemData", shopItem.name)}\", \"{Text("ItemData", shopItem.itemDescription)}\", " +
  $"price {shopItem.price}, {shopItem.type}, level {shopItem.levelDependant}");

var furnitureManager = FurnitureManager.Instance;
// The prefab house lies under the inactive Assets object and is skipped, so the only active house
// now is the one re-created from the save; Single throws unless there is exactly one.
var loaded = UnityEngine.Object.FindObjectsOfType<HelperHouse>().Single();
furnitureManager.PlaceFurnitureServerRpc(8765, new Vector3(0, 0, 0), Quaternion.identity, default);
furnitureManager.PlaceFurnitureServerRpc(1156, new Vector3(0, 0, -6), Quaternion.identity, default);
// Results come in creation order, so index 0 is the saved house and 1 and 2 are the houses placed
// just above, item 8765 and then item 1156.
var houses = UnityEngine.Object.FindObjectsOfType<HelperHouse>();
// Find walks the child names one by one and gives null if any is missing, so these paths must
// match the hierarchy that GameContent builds.
foreach (var (label, house) in new[] { ("Placed Helper Farmer House", houses[1]), ("Placed Helper Cleaner House", houses[2]), ("Loaded from the save", loaded) })
  Console.WriteLine($"{label}: nest {house.transform.Find("Container/Owls_Nest/Owls_Nest/Owls_Nest").GetComponent<MeshRenderer>().material.color}, " +
    $"item {house.GetComponent<Furniture>().itemData.id}; helper \"{house.helper.name}\" titled \"{Text("Interactive", house.helper.GetComponent<Interactive>().ObjectTitle)}\", " +
    $"coat {house.helper.transform.Find("HalloweenOwl_Gr/coat_low").GetComponent<SkinnedMeshRenderer>().material.color}");

var beds = GardenManager.Instance.gardenBeds;
// A bed becomes Hoed only after three strokes in total, so one stroke leaves bed 1 Plowed: 0 + 1 =
// 1, which is less than 3.
beds[0].PlowBedServerRpc(1);
Console.WriteLine($"One hoe stroke on bed 1: {beds[0].state.Value}");

// The helper of the placed 8765 house is cast to HelperCleaner, and the cast throws if it is of
// another type.
var farmer = (HelperCleaner)houses[1].helper;
var container = farmer.containerRef.containerNet;
// Each AddItem stamps a fresh id from a counter shared by all containers; three items stay under
// the capacity of six, so the container does not count as full.
container.AddItem(new Item { dataId = 302, durability = 50 });
container.AddItem(new Item { dataId = 303, durability = 100, charge = 10 });
container.AddItem(new Item { dataId = 280, amount = 2 });
// Activate sets isActivated and puts the helper in the HelpersManager task list, once only.
farmer.Activate();
Console.WriteLine("The Helper Farmer gets a hoe, a watering can and two fertilizers, and is activated.");
string state = null;
// Runs at most 60 simulated seconds and stops early once the helper reports the nest-sitting
// state.
for (var second = 0; second < 60 && (state == null || state != "HelperFarmerNestSittingState"); second++)
{
  // One second is 20 frames of 0.05 s each, and every frame runs Update on each active behaviour.
  Time.Pass(1);
  if (farmer.currentStateName != state)
    Console.WriteLine($"  {Time.time,4:0}s {state = farmer.currentStateName} at {farmer.transform.position}");
}
for (var i = 0; i < beds.Length; i++)
  Console.WriteLine($"Bed {i + 1}: {beds[i].state.Value}, watered {beds[i].isWatered.Value}, fertilized {beds[i].isFertilized.Value}");
foreach (var item in container.items)
  Console.WriteLine($"In the container: item {item.dataId}, durability {item.durability}, charge {item.charge}, amount {item.amount}");

farmer.Deactivate();
// Two seconds pass after deactivation before the state, the flag and the position are read.
Time.Pass(2);
Console.WriteLine($"Deactivated: {farmer.currentStateName}, activated {farmer.isActivated}, at {farmer.transform.position}, nest at {farmer.defaultPos}");
