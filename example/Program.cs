// The host's part: loads the plug-in as BepInEx does, loads the stand-in game, and plays a short session.
using System;
using System.Linq;
using Peltelix.HelperFarmer;
using UnityEngine;
using UnityEngine.Localization.Settings;

static string Text(string table, string key) => LocalizationSettings.StringDatabase.GetTableAsync(table).Result.GetEntry(key)?.Value ?? key;

GameContent.LoadTables();
new GameObject("BepInEx_Manager").AddComponent<Plugin>();
foreach (var key in new[] { "ItemDataNameHelperFarmerHouse", "ItemDataDescrHelperFarmerHouse" })
  Console.WriteLine($"ItemData table: {key} = \"{Text("ItemData", key)}\"");
Console.WriteLine($"Interactive table: InteractiveNameHelperFarmer = \"{Text("Interactive", "InteractiveNameHelperFarmer")}\"");

GameContent.Load();
ItemManager.Instance.GetItemData((ushort)8765, out var shopItem);
Console.WriteLine($"Shop item {shopItem.id}: \"{Text("ItemData", shopItem.name)}\", \"{Text("ItemData", shopItem.itemDescription)}\", " +
  $"price {shopItem.price}, {shopItem.type}, level {shopItem.levelDependant}");

var furnitureManager = FurnitureManager.Instance;
var loaded = UnityEngine.Object.FindObjectsOfType<HelperHouse>().Single();
furnitureManager.PlaceFurnitureServerRpc(8765, new Vector3(0, 0, 0), Quaternion.identity, default);
furnitureManager.PlaceFurnitureServerRpc(1156, new Vector3(0, 0, -6), Quaternion.identity, default);
var houses = UnityEngine.Object.FindObjectsOfType<HelperHouse>();
foreach (var (label, house) in new[] { ("Placed Helper Farmer House", houses[1]), ("Placed Helper Cleaner House", houses[2]), ("Loaded from the save", loaded) })
  Console.WriteLine($"{label}: nest {house.transform.Find("Container/Owls_Nest/Owls_Nest/Owls_Nest").GetComponent<MeshRenderer>().material.color}, " +
    $"item {house.GetComponent<Furniture>().itemData.id}; helper \"{house.helper.name}\" titled \"{Text("Interactive", house.helper.GetComponent<Interactive>().ObjectTitle)}\", " +
    $"coat {house.helper.transform.Find("HalloweenOwl_Gr/coat_low").GetComponent<SkinnedMeshRenderer>().material.color}");

var beds = GardenManager.Instance.gardenBeds;
beds[0].PlowBedServerRpc(1);
Console.WriteLine($"One hoe stroke on bed 1: {beds[0].state.Value}");

