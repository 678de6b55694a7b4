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

